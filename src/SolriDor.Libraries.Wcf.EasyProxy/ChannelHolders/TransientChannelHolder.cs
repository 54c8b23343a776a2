/*
 * Holds a single-use channel: ending a call closes it and aborting a call aborts it, so the holder
 * is not reused afterwards.
 */
using System.ServiceModel;

namespace SolriDor.Libraries.Wcf.EasyProxy.ChannelHolders
{
    public sealed class TransientChannelHolder<TContract> : ChannelHolderBase<TContract>
    {
        public TransientChannelHolder(TContract channel)
            : base(channel)
        {
        }

        public override void EndCall()
        {
            _commObject.Close();
        }

        public override void AbortCall()
        {
            _commObject.Abort();
        }
    }
}
