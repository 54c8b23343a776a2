/*
 * Wraps a pooled channel that is created but not opened, tracking whether a caller holds it,
 * whether it has faulted, closed or grown too old, and how to shut it down when the pool replaces
 * it.
 */
using System;
using System.ServiceModel;
using SolriDor.Libraries.Wcf.Pools;

namespace SolriDor.Libraries.Wcf.Channels
{
    public sealed class StandbyChannel <TContract> : ManagedChannelBase<TContract>,  IPoolItem
    {
        private readonly DateTime _firstTime = DateTime.Now;
        private readonly TimeSpan? _maxTime;
        private volatile bool _inUse;

        /// <summary>
        /// Unlike ReadyChannel, the channel is not opened here, so it stays Created until first
        /// used.
        /// </summary>
        public StandbyChannel(TContract channel, TimeSpan? maxTime) : base(channel)
        {
            _maxTime = maxTime;
        }

        public bool InUse
        {
            get { return _inUse; }
            set { _inUse = value; }
        }

        /// <summary>
        /// Only frees the slot and leaves the channel open, so the pool can hand the same channel
        /// to the next caller.
        /// </summary>
        public override void EndCall()
        {
            InUse = false;
        }

        public override void AbortCall()
        {
            _commObject.Abort();
            InUse = false;
        }

        /// <summary>
        /// A Created or Opened channel counts as usable, so an unused standby channel is not
        /// replaced merely for never having been opened.
        /// </summary>
        public bool CheckItemExpiry()
        {
            return _commObject.State == CommunicationState.Faulted ||
                _commObject.State == CommunicationState.Closed ||
                _commObject.State == CommunicationState.Closing ||
                TimeExpired()
                ;
        }

        public void DrainItem()
        {
            if (_commObject.State == CommunicationState.Opened)
            {
                try
                {
                    _commObject.Close();
                }
                catch (CommunicationException)
                {
                    _commObject.Abort();
                }
                catch (TimeoutException)
                {
                    _commObject.Abort();
                }
            }

            if (_commObject.State == CommunicationState.Faulted)
                _commObject.Abort();
        }

        private bool TimeExpired()
        {
            //If no maximum time was specified, time can't expire
            if (!_maxTime.HasValue)
                return false;

            var now = DateTime.Now;
            // Age runs from construction, not from opening: with a 5 minute maximum, a channel
            // built 6 minutes ago expires even if it was opened a minute ago.
            var diff = now.Subtract(_firstTime);

            return diff > _maxTime;
        }
    }
}
