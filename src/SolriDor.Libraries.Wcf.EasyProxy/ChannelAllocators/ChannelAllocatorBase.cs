/*
 * Base for allocators that hand out channel holders for one contract. It keeps the factory and the
 * endpoint whose address subclasses use to create channels, and rejects a null for either.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelHolders;

namespace SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators
{
    public abstract class ChannelAllocatorBase<TContract>
    {
        protected readonly IChannelFactory<TContract> _channelFactory;
        protected readonly ServiceEndpoint _serviceEndpoint;

        protected ChannelAllocatorBase(IChannelFactory<TContract> channelFactory, ServiceEndpoint serviceEndpoint)
        {
            if (channelFactory == null)
            {
                throw new ArgumentNullException("channelFactory");
            }
            if (serviceEndpoint == null)
            {
                throw new ArgumentNullException("serviceEndpoint");
            }
            _channelFactory = channelFactory;
            _serviceEndpoint = serviceEndpoint;
        }

        /// <summary>
        /// Returns a holder whose Channel is ready for one operation; the caller ends or aborts it
        /// afterwards.
        /// </summary>
        public abstract ChannelHolderBase<TContract> GetAvailableChannel();
    }
}
