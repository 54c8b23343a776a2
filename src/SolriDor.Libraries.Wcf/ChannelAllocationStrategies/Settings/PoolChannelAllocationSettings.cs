using System;

namespace SolriDor.Libraries.Wcf.ChannelAllocationStrategies.Settings
{
    /// <summary>
    /// Settings for pooled channel allocation
    /// </summary>
    public class PoolChannelAllocationSettings
    {
        /// <summary>
        /// Maximum ready channels in the pool
        /// </summary>
        public int ReadyChannelMax { get; set;}
        
        /// <summary>
        /// Maximum standby channel count in the pool
        /// </summary>
        public int StandbyChannelMax { get; set;}

        /// <summary>
        /// Ready channel pool refill threshold (in percentage)
        /// </summary>
        public float ReadyChannelRefillThreshold { get; set;}

        /// <summary>
        /// Standby channel pool refill threshold (in percentage)
        /// </summary>
        public float StandbyChannelRefillThreshold { get; set;}

        /// <summary>
        /// Maximum time a channel can stay open before it is dropped and replaced
        /// </summary>
        public TimeSpan? MaxChannelOpenTime { get; set; }

        /// <summary>
        /// Method to verify whether the provided settings are 
        /// valid, throws exceptions if invalid
        /// </summary>
        internal void ValidateProperties()
        {
            //Validate items
            if(ReadyChannelMax < 0)
                throw new InvalidOperationException("ReadyChannelMax may not be below 0");

            // A pool with a zero maximum is simply never created, but at least one pool must
            // exist.
            if (StandbyChannelMax < 0)
                throw new InvalidOperationException("StandbyChannelMax may not be below 0");

            // Both at zero would leave no pool at all, so every call would fall through to an
            // on-demand channel.
            if(ReadyChannelMax == 0 && StandbyChannelMax == 0)
                throw new InvalidOperationException("Cannot have both ReadyChannelMax and StandbyChannelMax set to 0");

            // Null means channels never expire by age. Zero is accepted, and then any channel
            // older than zero is expired.
            if (MaxChannelOpenTime.HasValue && MaxChannelOpenTime < TimeSpan.Zero)
                throw new InvalidOperationException("Cannot have the MaxChannelOpenTime to be negative");

        }

    }
}
