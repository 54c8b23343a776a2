/*
 * Gives callers one entry point for WCF calls. Each AccessInterface call passes the delegate to
 * the call behavior strategy, which takes a channel from the allocation strategy, runs the
 * delegate on it, then ends or aborts that channel. Both strategies start as the normal per-call
 * variants and can be swapped at any time. Assigning an allocation strategy injects this
 * repository's factory and endpoint into it, so it has to go through the property. Disposing
 * closes the shared factory.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using SolriDor.Libraries.Wcf.Abstraction;
using SolriDor.Libraries.Wcf.CallBehaviorStrategies;
using SolriDor.Libraries.Wcf.ChannelAllocationStrategies;

namespace SolriDor.Libraries.Wcf.ServiceAccessConsumers
{
    /// <summary>
    /// An abstraction encapsulating the entire process of connection to and 
    /// allocation of Wcf channels for use by the consuming application
    /// </summary>
    /// <typeparam name="TContract"></typeparam>
    public sealed class ChannelRepository <TContract> : IServiceAccess<TContract>, IDisposable
    {
        //Channel factory instantiating the service
        private readonly IChannelFactory<TContract> _channelFactory;

        private readonly ServiceEndpoint _serviceEndpoint;
        private IChannelAllocationStrategy<TContract> _channelAllocationStrategy;
        private ICallBehaviorStrategy<TContract> _callBehaviorStrategy;

        /// <summary>
        /// Constructor using the channel factory together with its own endpoint
        /// </summary>
        private ChannelRepository(ChannelFactory<TContract> channelFactory) :
            this(channelFactory, channelFactory.Endpoint)
        {}

        /// <summary>
        /// The wildcard name lets ChannelFactory pick the configured client endpoint for this
        /// contract.
        /// </summary>
        public ChannelRepository() : this(new ChannelFactory<TContract>("*"))
        {}

        public ChannelRepository(string endpointConfigurationName) :
            this(new ChannelFactory<TContract>(endpointConfigurationName))
        {}

        public ChannelRepository(Binding binding, EndpointAddress address) :
            this(new ChannelFactory<TContract>(binding, address))
        {}

        /// <summary>
        /// The other public constructors reach here through the private one, which supplies the
        /// factory's own Endpoint. Defaults are set through the properties so the allocation
        /// strategy gets the factory and endpoint.
        /// </summary>
        public ChannelRepository(IChannelFactory<TContract> channelFactory,
            ServiceEndpoint serviceEndpoint)
        {
            _channelFactory = channelFactory;
            _serviceEndpoint = serviceEndpoint;

            ChannelAllocationStrategy = new NormalChannelAllocationStrategy<TContract>();
            CallBehaviorStrategy = new NormalCallBehavior<TContract>();
        }

        /// <summary>
        /// Property allowing the settting of the Channel allocation strategy
        /// </summary>
        public IChannelAllocationStrategy<TContract> ChannelAllocationStrategy
        {
            get { return _channelAllocationStrategy; }
            set
            {
                if (value == null)
                    throw new InvalidOperationException("Cannot assign null to channel allocation strategy");

                _channelAllocationStrategy = value;
                // For a pooled strategy this only wires its item factories; its pools fill on the
                // first GetAvailableChannel or RefreshChannelPools.
                _channelAllocationStrategy.SetChannelFactory(_channelFactory, _serviceEndpoint);
            }
        }

        public ICallBehaviorStrategy<TContract> CallBehaviorStrategy
        {
            get { return _callBehaviorStrategy; }
            set
            {
                if (value == null)
                    throw new InvalidOperationException("Cannot assign null to call behavior strategy");

                _callBehaviorStrategy = value;
            }
        }

        public void AccessInterface(Action<TContract> callDelegate)
        {
            // Both strategies are read at call time, so a swap between calls takes effect on the
            // next call.
            CallBehaviorStrategy.PerformCall(ChannelAllocationStrategy, callDelegate);
        }

        public TResult AccessInterface<TResult>(Func<TContract, TResult> callDelegate)
        {
            return CallBehaviorStrategy.PerformCall(ChannelAllocationStrategy, callDelegate);
        }

        public void Dispose()
        {
            // Closing the shared factory also affects channels created from it, including any
            // still held in a pool.
            _channelFactory.Close();
        }
    }
}
