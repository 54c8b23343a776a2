using System;

namespace SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators.Settings
{
    public sealed class PoolChannelAllocatorSettings
    {
        public PoolChannelAllocatorSettings()
        {
            //Default standby channel pool to 10
            StandbyChannelMax = 10;
            //Default refill percentage to 75
            ReadyChannelRefillThreshold = 75;
            StandbyChannelRefillThreshold = 75;
        }

        //The number of ready channels to pool
        public int ReadyChannelMax { get; set; }
        //The number of standby channels to pool
        public int StandbyChannelMax { get; set; }
        //The percentage which the ready list is consumed which triggers a pool refill, default 75%
        public float ReadyChannelRefillThreshold { get; set; }
        //The percentage which the standby list is consumed which triggers a pool refill, default 75%
        public float StandbyChannelRefillThreshold { get; set; }
        //The maximum length of time a channel should be open for, null means unlimited
        public TimeSpan? MaxChannelOpenTime { get; set; }

		//Can be called internally by the framework; not intended for people to use
        internal void ValidateProperties()
        {
			//Must have one of the lists to use!
            if (ReadyChannelMax < 0)
            {
                throw new InvalidOperationException("ReadyChannelMax may not be below 0");
            }
            if (StandbyChannelMax < 0)
            {
                throw new InvalidOperationException("StandbyChannelMax may not be below 0");
            }
            if (ReadyChannelMax == 0 && StandbyChannelMax == 0)
            {
                // Zero for both would leave no pool, which the pooled allocator needs.
                throw new InvalidOperationException("Cannot have both ReadyChannelMax and StandbyChannelMax set to 0");
            }
            //If set cannot have channel open an negative timespan
            if (MaxChannelOpenTime != null)
            {
                // Zero is allowed; items then expire on the first expiry check that follows
                // creation.
                if (MaxChannelOpenTime < TimeSpan.Zero)
                {
                    throw new InvalidOperationException("Cannot have the MaxChannelOpenTime to be negative");
                }
            }
        }
    }
}
