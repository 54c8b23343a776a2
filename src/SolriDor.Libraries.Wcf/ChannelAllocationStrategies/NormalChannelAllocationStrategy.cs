using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using SolriDor.Libraries.Wcf.Abstraction;
using SolriDor.Libraries.Wcf.Channels;

namespace SolriDor.Libraries.Wcf.ChannelAllocationStrategies
{
    /// <summary>
    /// Class encapsulating the channel allocation process in a normal, on demand manner
    /// </summary>
    /// <typeparam name="TContract"></typeparam>
    public class NormalChannelAllocationStrategy<TContract> : IChannelAllocationStrategy<TContract>
    {
        //Channel factory instantiating the service
        private IChannelFactory<TContract> _channelFactory;
        //Endpoint the service is hosted on
        private ServiceEndpoint _serviceEndpoint;

        /// <summary>
        /// The factory and endpoint must be set before GetAvailableChannel, otherwise the fields
        /// are null there.
        /// </summary>
        public void SetChannelFactory(IChannelFactory<TContract> channelFactory, ServiceEndpoint endpoint)
        {
            _channelFactory = channelFactory;
            _serviceEndpoint = endpoint;
        }

        /// <summary>
        /// A new channel is created on every call. NormalChannel closes it after the call, so
        /// nothing is reused.
        /// </summary>
        public ManagedChannelBase<TContract> GetAvailableChannel()
        {
            var channel = _channelFactory.CreateChannel(_serviceEndpoint.Address, null);

            return new NormalChannel<TContract>(channel);
        }
    }
}
