/*
 * Declares the callback shape that builds a channel allocator for a contract from a WCF channel
 * factory and its service endpoint.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators;

namespace SolriDor.Libraries.Wcf.EasyProxy.ProxyFactories.Configuration
{
    public delegate ChannelAllocatorBase<TContract> ChannelAllocatorDelegate<TContract>(IChannelFactory<TContract> channelFactory, ServiceEndpoint endpoint);
}
