using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using SolriDor.Libraries.Wcf.ChannelAllocationStrategies;
using SolriDor.Libraries.Wcf.ChannelAllocationStrategies.Settings;
using SolriDor.Libraries.Wcf.Channels;
using SolriDor.Libraries.Wcf.Pools;
using SolriDor.Libraries.Wcf.ServiceAccessConsumers;
using Xunit;

namespace SolriDor.Tests
{
    [Collection("wcf")]
    public class WcfTests
    {
        private readonly ServiceFixture _service;

        public WcfTests(ServiceFixture service)
        {
            _service = service;
        }

        internal static CommunicationState StateOf(object channel)
        {
            return ((ICommunicationObject)channel).State;
        }

        private static PoolChannelAllocationSettings Settings(int ready, int standby)
        {
            return new PoolChannelAllocationSettings { ReadyChannelMax = ready, StandbyChannelMax = standby, ReadyChannelRefillThreshold = 50, StandbyChannelRefillThreshold = 50 };
        }

        private PooledChannelAllocationStrategy<ICalculator> PooledStrategy(PoolChannelAllocationSettings settings)
        {
            var strategy = new PooledChannelAllocationStrategy<ICalculator>(settings);
            var factory = _service.CreateFactory();
            strategy.SetChannelFactory(factory, factory.Endpoint);
            return strategy;
        }

        [Fact]
        public void ChannelRepositoryCallsTheServiceWithTheNormalAndThePooledStrategy()
        {
            using (var repository = new ChannelRepository<ICalculator>())
            {
                ICalculator used = null;
                repository.AccessInterface(calculator => { used = calculator; calculator.Record(7); });
                Assert.Equal(7, Calculator.LastRecorded);
                Assert.Equal(CommunicationState.Closed, StateOf(used));
                Assert.Equal(5, repository.AccessInterface(calculator => calculator.Add(2, 3)));

                repository.ChannelAllocationStrategy = new PooledChannelAllocationStrategy<ICalculator>(Settings(1, 0));
                Assert.Equal(9, repository.AccessInterface(calculator => { used = calculator; return calculator.Add(4, 5); }));
                Assert.Equal(CommunicationState.Opened, StateOf(used));
            }
        }

        [Fact]
        public void AFaultAbortsThePooledChannelAndReachesTheCaller()
        {
            using (var repository = new ChannelRepository<ICalculator>(new BasicHttpBinding(), _service.Address))
            {
                repository.ChannelAllocationStrategy = new PooledChannelAllocationStrategy<ICalculator>(Settings(1, 0));
                ICalculator used = null;

                Assert.Throws<FaultException>(() => repository.AccessInterface(calculator => { used = calculator; calculator.Fail(); }));

                Assert.Equal(CommunicationState.Closed, StateOf(used));
            }
        }

        [Fact]
        public void PooledStrategyHandsOutReadyThenStandbyThenFreshChannels()
        {
            var strategy = PooledStrategy(Settings(1, 1));

            var ready = strategy.GetAvailableChannel();
            var standby = strategy.GetAvailableChannel();
            var fresh = strategy.GetAvailableChannel();

            Assert.IsType<ReadyChannel<ICalculator>>(ready);
            Assert.Equal(CommunicationState.Opened, StateOf(ready.Channel));
            Assert.IsType<StandbyChannel<ICalculator>>(standby);
            Assert.Equal(CommunicationState.Created, StateOf(standby.Channel));
            Assert.IsType<NormalChannel<ICalculator>>(fresh);
            ready.EndCall();
            Assert.Same(ready, strategy.GetAvailableChannel());
        }

        [Fact]
        public void RefreshReplacesAbortedAndExpiredPoolChannels()
        {
            var strategy = PooledStrategy(Settings(1, 0));
            var aborted = strategy.GetAvailableChannel();
            aborted.AbortCall();
            strategy.RefreshChannelPools();
            var replacement = strategy.GetAvailableChannel();
            Assert.NotSame(aborted, replacement);
            Assert.Equal(CommunicationState.Opened, StateOf(replacement.Channel));

            var settings = Settings(1, 0);
            settings.MaxChannelOpenTime = TimeSpan.FromMilliseconds(100);
            strategy = PooledStrategy(settings);
            var expired = strategy.GetAvailableChannel();
            expired.EndCall();
            Thread.Sleep(200);
            strategy.RefreshChannelPools();
            Assert.Equal(CommunicationState.Closed, StateOf(expired.Channel));
            Assert.NotSame(expired, strategy.GetAvailableChannel());
        }

        [Theory]
        [InlineData(-1, 1, 0)]
        [InlineData(1, -1, 0)]
        [InlineData(0, 0, 0)]
        [InlineData(1, 1, -1)]
        public void PoolSettingsRefuseNegativeSizesBothZeroAndNegativeTime(int ready, int standby, int seconds)
        {
            var settings = Settings(ready, standby);
            settings.MaxChannelOpenTime = TimeSpan.FromSeconds(seconds);

            Assert.Throws<InvalidOperationException>(() => new PooledChannelAllocationStrategy<ICalculator>(settings));
        }

        [Fact]
        public void ListPoolRefillsOnceTheUsableShareFallsToItsThreshold()
        {
            var pool = new ListPool<PoolItem>(4);
            Assert.Throws<InvalidOperationException>(() => pool.PoolRefillThreshold = 0.5f);
            Assert.Throws<InvalidOperationException>(() => pool.PoolRefillThreshold = 100.5f);
            int created = 0;
            pool.PoolRefillThreshold = 50;
            pool.ItemFactory = () => { created++; return new PoolItem(); };

            var taken = Enumerable.Range(0, 4).Select(i => pool.GetAvailableItem()).ToList();
            Assert.Null(pool.GetAvailableItem());
            taken[0].Expire();
            Assert.Null(pool.GetAvailableItem());
            Assert.True(taken[0].Drained);
            Assert.Equal(4, created);
            taken[1].Expire();
            Assert.Null(pool.GetAvailableItem());
            Assert.Equal(6, created);
            Assert.NotNull(pool.GetAvailableItem());
        }

        [Fact]
        public void DisposeClosesTheChannelFactory()
        {
            var factory = _service.CreateFactory();

            new ChannelRepository<ICalculator>(factory, factory.Endpoint).Dispose();

            Assert.Equal(CommunicationState.Closed, factory.State);
        }
    }

    /// <summary>
    /// A pool item for both libraries' pools, expired by the test.
    /// </summary>
    public sealed class PoolItem : IPoolItem, SolriDor.Libraries.Wcf.EasyProxy.Pools.IResourceItem
    {
        private bool _expired;

        public bool InUse { get; set; }

        public bool Drained { get; private set; }

        public void Expire()
        {
            InUse = false;
            _expired = true;
        }

        public bool CheckItemExpiry() { return _expired; }

        public void DrainItem() { Drained = true; }
    }
}
