/*
 * Hands out channels from up to two pools. It tries the ready pool of pre-opened channels first,
 * then the standby pool of unopened ones, and finally creates a one-off transient channel when
 * neither pool has a free, unexpired item. The pools are built once from validated settings and
 * filled lazily on the first request, unless RefreshChannelPools is called earlier.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators.Factories;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators.Settings;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelHolders;
using SolriDor.Libraries.Wcf.EasyProxy.Pools;

namespace SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators
{
    public sealed class PooledChannelAllocator<TContract> : ChannelAllocatorBase<TContract>
    {
        #region Constructors

        public PooledChannelAllocator(IChannelFactory<TContract> channelFactory, ServiceEndpoint serviceEndpoint)
            : this(channelFactory, serviceEndpoint, new PoolChannelAllocatorSettings())
        {
        }

        public PooledChannelAllocator(IChannelFactory<TContract> channelFactory, ServiceEndpoint serviceEndpoint, PoolChannelAllocatorSettings settings)
            : base(channelFactory, serviceEndpoint)
        {
            //Get the settings and validate
            _settings = settings;
            // Rejects negative maxima, both maxima at zero and a negative MaxChannelOpenTime, so
            // at least one pool exists below.
            _settings.ValidateProperties();

            _readyPool = PooledChannelResourceProviderFactory<TContract>.SupplyReadyResourceItemProvider(channelFactory, serviceEndpoint, settings);
            _standbyPool = PooledChannelResourceProviderFactory<TContract>.SupplyStandbyResourceItemProvider(channelFactory, serviceEndpoint, settings);
        }

        #endregion

        private readonly IResourceItemProvider<ReadyChannelHolder<TContract>> _readyPool;
        private readonly IResourceItemProvider<StandbyChannelHolder<TContract>> _standbyPool;
        private readonly PoolChannelAllocatorSettings _settings;

        /// <summary>
        /// Can be called ahead of traffic to fill empty pools, or later to replace expired idle
        /// items. If a refresh is already running on another thread, this call does nothing for
        /// that pool.
        /// </summary>
        public void RefreshChannelPools()
        {
            if (_readyPool != null)
            {
                _readyPool.RefreshResources();
            }
            if (_standbyPool != null)
            {
                _standbyPool.RefreshResources();
            }
        }

        #region IChannelAllocator Members

        public override ChannelHolderBase<TContract> GetAvailableChannel()
        {
            ChannelHolderBase<TContract> holder;

            if (_readyPool != null)
            {
                holder = _readyPool.GetAvailableResource();
                if (holder != null)
                {
                    return holder;
                }
            }

            if (_standbyPool != null)
            {
                holder = _standbyPool.GetAvailableResource();
                if (holder != null)
                {
                    return holder;
                }
            }

            // Fallback when both pools return null, for example when all 10 default standby items
            // are in use. This holder closes its channel on EndCall instead of returning it to a
            // pool.
            return new TransientChannelHolder<TContract>(_channelFactory.CreateChannel(_serviceEndpoint.Address, null));
        }

        #endregion
    }
}
