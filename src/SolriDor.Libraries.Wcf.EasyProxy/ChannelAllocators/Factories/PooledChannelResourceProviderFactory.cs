/*
 * Builds the ready and standby pools for a pooled allocator from its settings. Two static
 * delegates choose the pool implementation, and each defaults to a ResourceListPool sized by the
 * matching maximum. The supply methods call a delegate only when its maximum is above zero, then
 * set the refill threshold and attach an item factory that creates a channel to the endpoint
 * address and wraps it in the matching holder. Because the class is generic, each contract type
 * has its own pair of delegates.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators.Settings;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelHolders;
using SolriDor.Libraries.Wcf.EasyProxy.Pools;

namespace SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators.Factories
{
    internal static class PooledChannelResourceProviderFactory<TContract>
    {
        static PooledChannelResourceProviderFactory()
        {
            // Runs once per closed TContract before first use, so the delegates hold the defaults
            // before any supply method runs.
            ResetFactoryMethods();
        }

        public static void ResetFactoryMethods()
        {
            //Default factories create basic list pools
            ReadyChannelHolderFactory = s => { return new ResourceListPool<ReadyChannelHolder<TContract>>(s.ReadyChannelMax); };
            StandbyChannelHolderFactory = s => { return new ResourceListPool<StandbyChannelHolder<TContract>>(s.StandbyChannelMax); };
        }

        public static Func<PoolChannelAllocatorSettings, IResourceItemProvider<ReadyChannelHolder<TContract>>> ReadyChannelHolderFactory { get; set; }
        public static Func<PoolChannelAllocatorSettings, IResourceItemProvider<StandbyChannelHolder<TContract>>> StandbyChannelHolderFactory { get; set; }

        public static IResourceItemProvider<ReadyChannelHolder<TContract>> SupplyReadyResourceItemProvider(IChannelFactory<TContract> channelFactory, ServiceEndpoint serviceEndpoint, PoolChannelAllocatorSettings settings)
        {
            //Create basic pool if the user has asked for it
            IResourceItemProvider<ReadyChannelHolder<TContract>> readyPool = null;
            // A maximum of zero means no ready pool, so null is returned and the allocator skips
            // this tier; the default settings take this path. A positive value also keeps
            // ResourceListPool's constructor, which rejects counts below 1, from throwing.
            if (settings.ReadyChannelMax > 0)
            {
                readyPool = ReadyChannelHolderFactory(settings);
                readyPool.ResourceRefillThreshold = settings.ReadyChannelRefillThreshold;
            }

            if (readyPool != null)
            {
                // The lambda captures the settings object, so MaxChannelOpenTime is read each time
                // an item is created. A ReadyChannelHolder opens its channel in its constructor,
                // so filling this pool opens channels.
                readyPool.ResourceItemFactory = () => new ReadyChannelHolder<TContract>(channelFactory.CreateChannel(serviceEndpoint.Address, null), settings.MaxChannelOpenTime);
            }
            return readyPool;
        }

        public static IResourceItemProvider<StandbyChannelHolder<TContract>> SupplyStandbyResourceItemProvider(IChannelFactory<TContract> channelFactory, ServiceEndpoint serviceEndpoint, PoolChannelAllocatorSettings settings)
        {
            //Create basic pool if the user has asked for it
            IResourceItemProvider<StandbyChannelHolder<TContract>> standbyPool = null;
            if (settings.StandbyChannelMax > 0)
            {
                standbyPool = StandbyChannelHolderFactory(settings);
                standbyPool.ResourceRefillThreshold = settings.StandbyChannelRefillThreshold;
            }

            if (standbyPool != null)
            {
                // Unlike the ready tier, standby holders wrap a channel that is created but not
                // opened.
                standbyPool.ResourceItemFactory = () => new StandbyChannelHolder<TContract>(channelFactory.CreateChannel(serviceEndpoint.Address, null), settings.MaxChannelOpenTime);
            }
            return standbyPool;
        }
    }
}
