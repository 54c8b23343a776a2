using System;
using System.ServiceModel;
using SolriDor.Libraries.Wcf.Pools;

namespace SolriDor.Libraries.Wcf.Channels
{
    /// <summary>
    /// Class encapsulating and managing a ready Wcf channel kept
    /// within a pool and ready to accept a new connection
    /// </summary>
    /// <typeparam name="TContract"></typeparam>
    public sealed class ReadyChannel<TContract> : ManagedChannelBase<TContract>,  IPoolItem
    {
        /// <summary>
        /// Age is measured from construction, not from the last use.
        /// </summary>
        private readonly DateTime _firstTime = DateTime.Now;
        private readonly TimeSpan? _maxTime;
        private volatile bool _inUse;

        public ReadyChannel(TContract channel, TimeSpan? maxTime) : base(channel)
        {
            // Opened eagerly here, so creating the pool opens every ready channel up front. Open
            // failures surface from ItemFactory.
            _commObject.Open();
            _maxTime = maxTime;
        }

        public bool InUse
        {
            get { return _inUse; }
            set { _inUse = value; }
        }

        /// <summary>
        /// Leaves the channel open and only marks it free, so the pool can hand it out again.
        /// </summary>
        public override void EndCall()
        {
            InUse = false;
        }

        /// <summary>
        /// After Abort the state is Closed, so CheckItemExpiry reports true and the pool replaces
        /// the item on a later scan.
        /// </summary>
        public override void AbortCall()
        {
            _commObject.Abort();
            InUse = false;
        }

        public bool CheckItemExpiry()
        {
            return _commObject.State == CommunicationState.Faulted ||
                _commObject.State == CommunicationState.Closed ||
                _commObject.State == CommunicationState.Closing ||
                TimeExpired()
                ;
        }

        /// <summary>
        /// Opened channels are closed gracefully, or aborted where the close fails, and faulted ones
        /// aborted. Other states are left as they are.
        /// </summary>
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
            var diff = now.Subtract(_firstTime);

            // For example, a 10 minute maximum on a channel made 11 minutes ago gives an 11 minute
            // difference, so it has expired. Equal values have not.
            return diff > _maxTime;
        }
    }
}
