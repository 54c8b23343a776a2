using System.ServiceModel;

namespace SolriDor.Libraries.Wcf.Channels
{
    /// <summary>
    /// Class encapsulating and managing a native Wcf call
    /// </summary>
    /// <typeparam name="TContract"></typeparam>
    public sealed class NormalChannel<TContract> : ManagedChannelBase<TContract>
    { 
        public NormalChannel(TContract channel) : base(channel)
        {
        }

        /// <summary>
        /// Closing ends this channel for good. It is only suitable for single-use channels.
        /// </summary>
        public override void EndCall()
        { 
            _commObject.Close();
        }

        /// <summary>
        /// Abort is used after a fault, where a graceful Close could itself throw.
        /// </summary>
        public override void AbortCall()
        {
            _commObject.Abort();
        }
    }
}
