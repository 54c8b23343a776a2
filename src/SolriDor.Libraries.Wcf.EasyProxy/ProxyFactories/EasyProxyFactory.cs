/*
 * Builds dynamic proxies for a contract interface and routes their calls to a call behavior.
 * Configuration objects are cached per contract type in a shared, locked dictionary. The
 * parameterless CreateProxy uses that configuration in a fixed order: it first obtains a channel
 * factory and endpoint, then a channel allocator over them, and finally the call behavior that the
 * proxy's interceptor uses. The other overload skips all of this and wraps a behavior supplied by
 * the caller.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using LinFu.DynamicProxy;
using SolriDor.Libraries.Wcf.EasyProxy.CallBehaviors;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators;
using SolriDor.Libraries.Wcf.EasyProxy.ProxyFactories.Configuration;
using SolriDor.Libraries.Wcf.EasyProxy.ProxyFactories.Interceptors;
using System.Collections.Generic;

namespace SolriDor.Libraries.Wcf.EasyProxy.ProxyFactories
{
    public static class EasyProxyFactory
    {
        /// <summary>
        /// Single LinFu proxy factory shared by every CreateProxy call, for all contract types.
        /// </summary>
        private static readonly ProxyFactory _proxyFactory = new ProxyFactory();
        /// <summary>
        /// GetConfiguration locks it, so concurrent first calls for a new contract type share one
        /// configuration.
        /// </summary>
        private static readonly IDictionary<Type, object> _configurations =
            new Dictionary<Type, object>();

        /// <summary>
        /// Returns the same configuration object on every call for a given TContract, creating and
        /// storing it on first use.
        /// </summary>
        public static EasyProxyFactoryConfiguration<TContract> GetConfiguration<TContract>()
        {
            object configuration;
            EasyProxyFactoryConfiguration<TContract> factoryProxyConfiguration;

            lock (_configurations)
            {
                // The dictionary is keyed by contract type, so the cast in the else branch always
                // matches the generic type that stored the entry.
                if (!_configurations.TryGetValue(typeof(TContract), out configuration))
                {
                    factoryProxyConfiguration = new EasyProxyFactoryConfiguration<TContract>();
                    _configurations.Add(typeof(TContract), factoryProxyConfiguration);
                }
                else
                    factoryProxyConfiguration = (EasyProxyFactoryConfiguration<TContract>)configuration;
            }

            return factoryProxyConfiguration;
        }

        /// <summary>
        /// On every call this builds a new channel factory result, allocator and call behavior from
        /// the contract's current configuration, so proxies do not share them.
        /// </summary>
        public static TContract CreateProxy<TContract>()
        {
            return _proxyFactory.CreateProxy<TContract>(new DefaultProxyInterceptor<TContract>(CreateCallBehavior<TContract>()));
        }
        /// <summary>
        /// Uses the given call behavior as is; the stored configuration is not consulted.
        /// </summary>
        public static TContract CreateProxy<TContract>(CallBehaviorBase<TContract> callBehavior)
        {
            return _proxyFactory.CreateProxy<TContract>(new DefaultProxyInterceptor<TContract>(callBehavior));
        }
        private static ChannelAllocatorBase<TContract> CreateChannelAllocator<TContract>()
        {
            var factoryConfiguration = GetConfiguration<TContract>();
            // The result carries both the channel factory and the endpoint, and the allocator
            // factory takes the two together.
            var channelFactoryResult = factoryConfiguration.ChannelFactoryFactory();

            return factoryConfiguration.ChannelAllocatorFactory(channelFactoryResult.ChannelFactory,
                                                                 channelFactoryResult.Endpoint);
        }
        private static CallBehaviorBase<TContract> CreateCallBehavior<TContract>()
        {
            var factoryConfiguration = GetConfiguration<TContract>();
            // The allocator must exist before the behavior factory runs, because the allocator is
            // that factory's only argument.
            var channelAllocator = CreateChannelAllocator<TContract>();

            // GetConfiguration returns the same cached object here as the one used inside
            // CreateChannelAllocator.
            return factoryConfiguration.CallBehaviorFactory(channelAllocator);
        }
    }
}
