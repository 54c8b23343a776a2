using System;
using System.ServiceModel;
using SolriDor.Libraries.Wcf.EasyProxy.Pools;

namespace SolriDor.Libraries.Wcf.EasyProxy.ChannelHolders
{
    /// <summary>
    /// Holds a channel opened when it is created; InUse marks a slot handed out to a caller.
    /// </summary>
    public sealed class ReadyChannelHolder<TContract> : ChannelHolderBase<TContract>, IResourceItem
    {
		//Store up that time the channel was created - used for tracking max allowed timed
		private readonly DateTime _firstTime = DateTime.Now;
		private volatile bool _inUse;
		//The maximum amount of time the channel should be allowed to remain open for
		private readonly TimeSpan? _maxTime;

        public ReadyChannelHolder(TContract channel, TimeSpan? maxTime)
            : base(channel)
        {
			//Open immediately, as a ready holder
			_commObject.Open();
        	_maxTime = maxTime;
		}

        #region IResourceItem Members
		
        public bool InUse
        {
            get { return _inUse; }
            set { _inUse = value; }
        }

        public override void EndCall()
        {
            // Returning the item only clears the flag; the channel stays open for the next caller.
            InUse = false;
        }

        public override void AbortCall()
        {
            // The aborted channel stays in its slot until an expiry check sees it closed and
            // replaces it.
            _commObject.Abort();
            InUse = false;
        }

        /// <summary>
        /// Closing and Closed count as expired, so a channel shut by the service is also replaced.
        /// </summary>
        public bool CheckItemExpiry()
        {
            return (_commObject.State == CommunicationState.Faulted ||
                    _commObject.State == CommunicationState.Closed ||
                    _commObject.State == CommunicationState.Closing ||
                    TimeExpired());
        }

        public void DrainItem()
        {
            //If the current resource is open close it
            if (_commObject.State == CommunicationState.Opened)
            {
                // A close that fails is followed by an abort.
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

            //If anything has gone wrong forcibly abort
            if (_commObject.State == CommunicationState.Faulted)
            {
                _commObject.Abort();
            }
        }

        #endregion

        private bool TimeExpired()
        {
			//First check the timespan assigned is valid, if not default to false
			if (_maxTime != null)
			{
				//Get the total time alive and see if the specified limit has been breached
				DateTime currentTime = DateTime.Now;
				TimeSpan timeAlive = currentTime.Subtract(_firstTime);

				// With no limit set the holder never expires by time.
				return (timeAlive > _maxTime);
			}
			else
			{
				//Here means that user has not specified any kind of time limit
				return false;
			}
        }
    }
}
