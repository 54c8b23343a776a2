using System;
using System.ServiceModel;
using SolriDor.Libraries.Wcf.EasyProxy.Pools;

namespace SolriDor.Libraries.Wcf.EasyProxy.ChannelHolders
{
    /// <summary>
    /// Like the ready holder, but the channel is left unopened at creation.
    /// </summary>
    public sealed class StandbyChannelHolder<TContract> : ChannelHolderBase<TContract>, IResourceItem
    {
		//Store up that time the channel was created - used for tracking max allowed timed
		private readonly DateTime _firstTime = DateTime.Now;
		private volatile bool _inUse;
		//The maximum amount of time the channel should be allowed to remain open for
		private readonly TimeSpan? _maxTime;

        public StandbyChannelHolder(TContract channel, TimeSpan? maxTime)
            : base(channel)
        {
			//As standby holder, no open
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
            // Only clears the flag; the channel stays in the pool.
            InUse = false;
        }

        public override void AbortCall()
        {
            _commObject.Abort();
            InUse = false;
        }

        public bool CheckItemExpiry()
        {
            // A Created channel not yet opened is not expired, so it can be handed out.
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
                // An unopened Created channel is neither closed nor aborted here. A close that fails
                // is followed by an abort.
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

				// timeAlive compared with null is false, so no limit means no time expiry.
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
