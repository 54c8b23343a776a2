/*
 * Delegate that builds a contract's call behavior from the channel allocator it is given.
 */
using SolriDor.Libraries.Wcf.EasyProxy.CallBehaviors;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators;

namespace SolriDor.Libraries.Wcf.EasyProxy.ProxyFactories.Configuration
{
    public delegate CallBehaviorBase<TContract> CallBehaviorDelegate<TContract>(ChannelAllocatorBase<TContract> channelAllocator);
}
