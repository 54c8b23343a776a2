/*
 * Holds the three delegates used to build a proxy's parts: one that makes a channel factory
 * result, one that turns two arguments into a channel allocator, and one that wraps an allocator
 * in a call behavior. The constructor fills all three with defaults through ResetToDefaults. Each
 * property replaces one delegate, and null is refused with a NullReferenceException. Since fields
 * are set only there, the getters never return null.
 */
using System;
using System.ServiceModel;
using SolriDor.Libraries.Wcf.EasyProxy.CallBehaviors;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators;

namespace SolriDor.Libraries.Wcf.EasyProxy.ProxyFactories.Configuration
{
    public sealed class EasyProxyFactoryConfiguration<TContract>
    {
        private ChannelFactoryDelegate<TContract> _channelFactoryFactory;
        private ChannelAllocatorDelegate<TContract> _channelAllocatorFactory;
        private CallBehaviorDelegate<TContract> _callBehaviorFactory;

        /// <summary>
        /// Fills every field before any property can be read.
        /// </summary>
        public EasyProxyFactoryConfiguration()
        {
            ResetToDefaults();
        }

        /// <summary>
        /// The defaults are a channel factory built from configuration, a transient allocator and
        /// the default call behavior.
        /// </summary>
        public void ResetToDefaults()
        {
            // The configuration name "*" makes the ChannelFactory take the contract's client
            // endpoint from the application's configuration.
            _channelFactoryFactory = () => { return new ChannelFactoryResult<TContract>(new ChannelFactory<TContract>("*")); };
            // Each call of this delegate builds a new transient allocator from the arguments it is
            // given.
            _channelAllocatorFactory = (cf, e) => { return new TransientChannelAllocator<TContract>(cf, e); };
            _callBehaviorFactory = ca => { return new DefaultCallBehavior<TContract>(ca); };
        }

        /// <summary>
        /// Setting this changes only the channel factory delegate; a later ResetToDefaults call
        /// restores all three defaults, discarding custom delegates.
        /// </summary>
        public ChannelFactoryDelegate<TContract> ChannelFactoryFactory
        {
            get { return _channelFactoryFactory; }
            set 
            {
                if (value == null)
                {
                    // Null is refused so these factories always have a delegate to call.
                    throw new NullReferenceException("Cannot set channel factory to be null");
                }
                _channelFactoryFactory = value; 
            }
        }

        public ChannelAllocatorDelegate<TContract> ChannelAllocatorFactory
        {
            get { return _channelAllocatorFactory; }
            set 
            {
                if (value == null)
                {
                    throw new NullReferenceException("Cannot set channel allocator factory to be null");
                }
                _channelAllocatorFactory = value; 
            }
        }

        public CallBehaviorDelegate<TContract> CallBehaviorFactory
        {
            get { return _callBehaviorFactory; }
            set 
            {
                if (value == null)
                {
                    throw new NullReferenceException("Cannot set call behavior factory to be null");
                }
                _callBehaviorFactory = value; 
            }
        }
    }
}
