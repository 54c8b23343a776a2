using System;
using System.ServiceModel;
using SolriDor.Libraries.Wcf.ChannelAllocationStrategies;
using SolriDor.Libraries.Wcf.ChannelAllocationStrategies.Settings;
using SolriDor.Libraries.Wcf.ServiceAccessConsumers;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators.Settings;
using SolriDor.Libraries.Wcf.EasyProxy.ProxyFactories;

namespace WcfClientExample
{
    /// <summary>
    /// The contract shared by the hosted service and the clients in this example.
    /// </summary>
    [ServiceContract]
    public interface IGreetingService
    {
        [OperationContract]
        void SetGreeting(string greeting);

        [OperationContract]
        string Greet(string name);
    }

    /// <summary>
    /// The example's own service, hosted here so that the clients below have something to call.
    /// </summary>
    public class GreetingService : IGreetingService
    {
        /// <summary>
        /// Static, so a greeting set by one call is still seen by later calls, which can be served
        /// by a different instance.
        /// </summary>
        private static string _greeting = "Hi";

        public void SetGreeting(string greeting)
        {
            _greeting = greeting;
        }

        public string Greet(string name)
        {
            return _greeting + ", " + name;
        }
    }

    static class Program
    {
        static void Main()
        {
            // The service listens where the client endpoint in App.config points.
            var address = new ChannelFactory<IGreetingService>("*").Endpoint.Address.Uri;
            // Hosted in process so the example needs no separate service.
            using (var host = new ServiceHost(typeof(GreetingService)))
            {
                host.AddServiceEndpoint(typeof(IGreetingService), new BasicHttpBinding(), address);
                host.Open();

                using (var repository = new ChannelRepository<IGreetingService>())
                {
                    // From here on, Greet("normal") returns "Hello, normal".
                    repository.AccessInterface(service => service.SetGreeting("Hello"));
                    Console.WriteLine("ChannelRepository, normal strategy: " + repository.AccessInterface(service => service.Greet("normal")));

                    // One ready and one standby channel; each pool refills once its usable share
                    // falls to 50 percent.
                    repository.ChannelAllocationStrategy = new PooledChannelAllocationStrategy<IGreetingService>(
                        new PoolChannelAllocationSettings { ReadyChannelMax = 1, StandbyChannelMax = 1, ReadyChannelRefillThreshold = 50, StandbyChannelRefillThreshold = 50 });
                    // The outer call holds the one ready channel, so the inner call takes the standby one.
                    Console.WriteLine("ChannelRepository, pooled strategy: " + repository.AccessInterface(
                        ready => ready.Greet("ready channel") + " / " + repository.AccessInterface(standby => standby.Greet("standby channel"))));
                }

                // Created before the allocator factory is replaced below, with the default
                // configuration.
                var proxy = EasyProxyFactory.CreateProxy<IGreetingService>();
                Console.WriteLine("EasyProxy, default configuration: " + proxy.Greet("proxy"));

                // The configuration is shared by every proxy of IGreetingService, so the proxy
                // created next takes its channels from a pool of up to two ready channels.
                EasyProxyFactory.GetConfiguration<IGreetingService>().ChannelAllocatorFactory =
                    (channelFactory, endpoint) => new PooledChannelAllocator<IGreetingService>(channelFactory, endpoint, new PoolChannelAllocatorSettings { ReadyChannelMax = 2 });
                var pooledProxy = EasyProxyFactory.CreateProxy<IGreetingService>();
                Console.WriteLine("EasyProxy, pooled allocator: " + pooledProxy.Greet("pooled proxy"));

                host.Close();
            }
        }
    }
}
