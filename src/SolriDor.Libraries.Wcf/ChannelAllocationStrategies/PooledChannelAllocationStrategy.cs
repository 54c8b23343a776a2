using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using SolriDor.Libraries.Wcf.Abstraction;
using SolriDor.Libraries.Wcf.ChannelAllocationStrategies.Settings;
using SolriDor.Libraries.Wcf.Channels;
using SolriDor.Libraries.Wcf.Pools;

namespace SolriDor.Libraries.Wcf.ChannelAllocationStrategies
{
    /// <summary>
    /// Class encapsulating the allocation of Wcf channels from a pool
    /// </summary>
    /// <typeparam name="TContract"></typeparam>
    public sealed class PooledChannelAllocationStrategy<TContract> : IChannelAllocationStrategy<TContract>
    {
        //Channel factory instantiating the service
        private IChannelFactory<TContract> _channelFactory;
        //Endpoint the service is hosted on
        private ServiceEndpoint _serviceEndpoint;

        /// <summary>
        /// These stay null when the settings constructor is given a zero maximum for that pool.
        /// Every use checks for null first.
        /// </summary>
        private readonly ListPool<ReadyChannel<TContract>> _readyPool;
        private readonly ListPool<StandbyChannel<TContract>> _standbyPool;
        private readonly PoolChannelAllocationSettings _settings;

        /// <summary>
        /// Default empty constructor
        /// </summary>
        public PooledChannelAllocationStrategy()
        {
            _readyPool = new ListPool<ReadyChannel<TContract>>();
            _standbyPool = new ListPool<StandbyChannel<TContract>>();
            // The default constructor always builds both pools with ListPool's defaults.
            _settings = new PoolChannelAllocationSettings();
        }

        /// <summary>
        /// Constructor taking in allocation settings
        /// </summary>
        /// <param name="settings"></param>
        public PooledChannelAllocationStrategy(PoolChannelAllocationSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            // The caller's settings object is kept by reference. Changes made to it later, such as
            // to MaxChannelOpenTime, are seen by the item factories.
            _settings = settings;
            _settings.ValidateProperties();

            //Assign ready channel pool
            if (_settings.ReadyChannelMax > 0)
            {
                _readyPool = new ListPool<ReadyChannel<TContract>>(_settings.ReadyChannelMax);
                _readyPool.PoolRefillThreshold = _settings.ReadyChannelRefillThreshold;
            }

            //Assign standby channel pool
            if (_settings.StandbyChannelMax > 0)
            {
                _standbyPool = new ListPool<StandbyChannel<TContract>>(_settings.StandbyChannelMax);
                _standbyPool.PoolRefillThreshold = _settings.StandbyChannelRefillThreshold;
            }
        }

        /// <summary>
        /// Must be called before the first GetAvailableChannel or RefreshChannelPools. ListPool
        /// throws on refresh until ItemFactory is set.
        /// </summary>
        public void SetChannelFactory(IChannelFactory<TContract> channelFactory,  ServiceEndpoint endpoint)
        {
            _channelFactory = channelFactory;
            _serviceEndpoint = endpoint;

            //Inject Item Factory as closure
            if (_readyPool != null)
                _readyPool.ItemFactory =
                    () =>
                    new ReadyChannel<TContract>(
                        _channelFactory.CreateChannel(_serviceEndpoint.Address, null), _settings.MaxChannelOpenTime);

            // Both factories read the fields rather than the parameters, so a later
            // SetChannelFactory call redirects every channel created afterwards.
            if (_standbyPool != null)
                _standbyPool.ItemFactory =
                () =>
                new StandbyChannel<TContract>(
                _channelFactory.CreateChannel(_serviceEndpoint.Address, null), _settings.MaxChannelOpenTime);
        }

        /// <summary>
        /// Refreshes the underlying channel pools for the strategy
        /// </summary>
        public void RefreshChannelPools()
        {
            //Refresh ready pool
            if (_readyPool != null)
                _readyPool.RefreshPool();

            //Refresh standby pool
            if (_standbyPool != null)
                _standbyPool.RefreshPool();
        }

        /// <summary>
        /// Order is ready pool, then standby pool, then a fresh channel. A fresh channel is closed
        /// after its call rather than returned to a pool.
        /// </summary>
        public ManagedChannelBase<TContract> GetAvailableChannel()
        {
            ManagedChannelBase<TContract> managedChannel;

            if (_readyPool != null)
            {
                // Returns null when every item is in use, locked or expired. That call may also
                // trigger a refill.
                managedChannel = _readyPool.GetAvailableItem();

                if (managedChannel != null)
                    return managedChannel; //Return Ready Channel
            }

            if (_standbyPool != null)
            {
                managedChannel = _standbyPool.GetAvailableItem();

                if (managedChannel != null)
                    return managedChannel; //Return Standby Channel
            }

            //No Ready or Standby channels available: create new one
            return new NormalChannel<TContract>(_channelFactory.CreateChannel(_serviceEndpoint.Address, null));
        }
    }
}
