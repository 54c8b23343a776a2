/*
 * Allocates without pooling: each request creates a new channel to the endpoint address and wraps
 * it in a transient holder. That holder closes the channel when the call ends, or aborts it on
 * failure.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelHolders;

namespace SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators
{
    public sealed class TransientChannelAllocator<TContract> : ChannelAllocatorBase<TContract>
    {
        public TransientChannelAllocator(IChannelFactory<TContract> channelFactory, ServiceEndpoint serviceEndpoint)
            : base(channelFactory, serviceEndpoint)
        { 
        }

        #region IChannelAllocator Members

        public override ChannelHolderBase<TContract> GetAvailableChannel()
        {
			//Create a channel, allocate it to a transient channel holder and give it back
            TContract channel = _channelFactory.CreateChannel(_serviceEndpoint.Address, null);
            return new TransientChannelHolder<TContract>(channel);
        }

        #endregion
    }
}
