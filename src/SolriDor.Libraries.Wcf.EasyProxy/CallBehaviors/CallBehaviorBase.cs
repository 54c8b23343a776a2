/*
 * Runs one contract operation per call. It borrows a channel holder from an allocator, invokes the
 * method on the holder's channel through reflection, then ends the call on success or aborts it on
 * any failure.
 */
using System;
using System.Reflection;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelHolders;

namespace SolriDor.Libraries.Wcf.EasyProxy.CallBehaviors
{
    public abstract class CallBehaviorBase<TContract>
    {
        /// <summary>
        /// Source of channel holders; each InvokeOperation asks it for one holder.
        /// </summary>
        protected readonly ChannelAllocatorBase<TContract> _channelAllocator;

        protected CallBehaviorBase(ChannelAllocatorBase<TContract> channelAllocator)
        {
            if (channelAllocator == null)
            {
                throw new ArgumentNullException("channelAllocator");
            }
            _channelAllocator = channelAllocator;
        }

        public abstract object InvokeOperation(MethodInfo targetMethod, object[] arguments);
    }

    public sealed class DefaultCallBehavior<TContract> : CallBehaviorBase<TContract>
    {
        public DefaultCallBehavior(ChannelAllocatorBase<TContract> channelAllocator)
            : base(channelAllocator)
        {
        }

        public override object InvokeOperation(MethodInfo targetMethod, object[] arguments)
        {
            ChannelHolderBase<TContract> channelHolder = _channelAllocator.GetAvailableChannel();
            try
            {
                // MethodInfo.Invoke wraps an exception thrown by the operation in
                // TargetInvocationException, and the rethrow below passes that wrapper on.
                object resultValue = targetMethod.Invoke(channelHolder.Channel, arguments);
                // EndCall sits inside the try, so a failure while ending, such as a failed Close
                // on a transient holder, also leads to AbortCall.
                channelHolder.EndCall();
                return resultValue;
            }
            catch
            {
                channelHolder.AbortCall();
                throw;
            }
        }
    }
}
