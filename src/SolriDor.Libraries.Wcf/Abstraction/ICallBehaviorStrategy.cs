using System;

namespace SolriDor.Libraries.Wcf.Abstraction
{
    /// <summary>
    /// Interface abstracting away the call behavior for a specific endpoint
    /// </summary>
    public interface ICallBehaviorStrategy<TContract>
    {
        /// <summary>
        /// The implementation obtains a channel from the strategy, runs the delegate on it, then
        /// ends the call or aborts it on error.
        /// </summary>
        void PerformCall(IChannelAllocationStrategy<TContract> channelAllocationStrategy, Action<TContract> callDelegate);
        TResult PerformCall<TResult>(IChannelAllocationStrategy<TContract> channelAllocationStrategy, Func<TContract, TResult> callDelegate);
    }
}
