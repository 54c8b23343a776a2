using System;
using SolriDor.Libraries.Wcf.Abstraction;
using SolriDor.Libraries.Wcf.Channels;

namespace SolriDor.Libraries.Wcf.CallBehaviorStrategies
{
    /// <summary>
    /// Class designed to execute WCF calls in a normal manner
    /// </summary>
    /// <typeparam name="TContract"></typeparam>
    public class NormalCallBehavior<TContract> : ICallBehaviorStrategy<TContract>
    {
        /// <summary>
        /// The channel is obtained before the try, so if allocation throws there is nothing to
        /// abort. EndCall sits inside the try, so a failure while closing also aborts the channel.
        /// </summary>
        public void PerformCall(IChannelAllocationStrategy<TContract> channelAllocationStrategy, Action<TContract> callDelegate)
        {
            ManagedChannelBase<TContract> channel = channelAllocationStrategy.GetAvailableChannel();

            try
            {
                //Execute call
                callDelegate(channel.Channel);

                //Signal call finished
                channel.EndCall();
            }
            catch
            {
                //Abort channel in case of a fault
                channel.AbortCall();

                //Re-throw original exception
                throw;
            }
        }

        /// <summary>
        /// Same order as the void overload. The result is returned only after EndCall succeeds, so
        /// a failed close aborts the channel and discards the result.
        /// </summary>
        public TResult PerformCall<TResult>(IChannelAllocationStrategy<TContract> channelAllocationStrategy, Func<TContract, TResult> callDelegate)
        {
            ManagedChannelBase<TContract> channel = channelAllocationStrategy.GetAvailableChannel();
            TResult result;
            try
            {
                //Execute call
                result = callDelegate(channel.Channel);

                //Signal call finished
                channel.EndCall();

                return result;
            }
            catch
            {
                //Abort channel in case of a fault
                channel.AbortCall();

                //Re-throw original exception
                throw;
            }

        }
    }
}
