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

        /// <summary>
        /// Channels handed out as the contract type also implement ICommunicationObject.
        /// </summary>
        internal static CommunicationState StateOf(object channel)
        {
            return ((ICommunicationObject)channel).State;
        }

        private static PoolChannelAllocationSettings Settings(int ready, int standby)
        {
            // Both pools refill once their usable share falls to 50 percent.
            return new PoolChannelAllocationSettings { ReadyChannelMax = ready, StandbyChannelMax = standby, ReadyChannelRefillThreshold = 50, StandbyChannelRefillThreshold = 50 };
        }

        private PooledChannelAllocationStrategy<ICalculator> PooledStrategy(PoolChannelAllocationSettings settings)
        {
            var strategy = new PooledChannelAllocationStrategy<ICalculator>(settings);
            var factory = _service.CreateFactory();
            // Outside a ChannelRepository the channel factory has to be set on the strategy by
            // hand.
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
                // The normal strategy closes its channel after each call.
                Assert.Equal(CommunicationState.Closed, StateOf(used));
                Assert.Equal(5, repository.AccessInterface(calculator => calculator.Add(2, 3)));

                repository.ChannelAllocationStrategy = new PooledChannelAllocationStrategy<ICalculator>(Settings(1, 0));
                Assert.Equal(9, repository.AccessInterface(calculator => { used = calculator; return calculator.Add(4, 5); }));
                // The pooled strategy keeps the channel open for reuse.
                Assert.Equal(CommunicationState.Opened, StateOf(used));
            }
        }

        [Fact]
        public void AFaultAbortsThePooledChannelAndReachesTheCaller()
        {
            var factory = _service.CreateFactory();
            using (var repository = new ChannelRepository<ICalculator>(factory, factory.Endpoint))
            {
                var strategy = new PooledChannelAllocationStrategy<ICalculator>(Settings(1, 0));
                repository.ChannelAllocationStrategy = strategy;
                ICalculator used = null;

                // Here the fault reaches the caller unwrapped.
                Assert.Throws<FaultException>(() => repository.AccessInterface(calculator => { used = calculator; calculator.Fail(); }));

                Assert.Equal(CommunicationState.Closed, StateOf(used));
                // The aborted channel's slot is freed and refilled: a fresh channel now, a ready one next.
                Assert.IsType<NormalChannel<ICalculator>>(strategy.GetAvailableChannel());
                Assert.IsType<ReadyChannel<ICalculator>>(strategy.GetAvailableChannel());
            }
        }

        [Fact]
        public void PooledStrategyHandsOutReadyThenStandbyThenFreshChannels()
        {
            // One ready and one standby slot: the third request has to be served outside the
            // pools.
            var strategy = PooledStrategy(Settings(1, 1));

            var ready = strategy.GetAvailableChannel();
            var standby = strategy.GetAvailableChannel();
            var fresh = strategy.GetAvailableChannel();

            Assert.IsType<ReadyChannel<ICalculator>>(ready);
            Assert.Equal(CommunicationState.Opened, StateOf(ready.Channel));
            Assert.IsType<StandbyChannel<ICalculator>>(standby);
            // Standby channels are handed out created but not opened.
            Assert.Equal(CommunicationState.Created, StateOf(standby.Channel));
            Assert.IsType<NormalChannel<ICalculator>>(fresh);
            ready.EndCall();
            // After EndCall the same ready channel is reused rather than a new one opened.
            Assert.Same(ready, strategy.GetAvailableChannel());
        }

        [Fact]
        public void RefreshReplacesAbortedAndExpiredPoolChannels()
        {
            var strategy = PooledStrategy(Settings(1, 0));
            var aborted = strategy.GetAvailableChannel();
            // Marks the channel as aborted; the refresh below replaces it with a new, opened
            // channel.
            aborted.AbortCall();
            strategy.RefreshChannelPools();
            var replacement = strategy.GetAvailableChannel();
            Assert.NotSame(aborted, replacement);
            Assert.Equal(CommunicationState.Opened, StateOf(replacement.Channel));

            var settings = Settings(1, 0);
            settings.MaxChannelOpenTime = TimeSpan.FromMilliseconds(100);
            strategy = PooledStrategy(settings);
            var expired = strategy.GetAvailableChannel();
            Thread.Sleep(200);
            strategy.RefreshChannelPools();
            // Refreshing while the expired channel is in use leaves it open; it is closed only by
            // the refresh after EndCall.
            Assert.Equal(5, expired.Channel.Add(2, 3));
            expired.EndCall();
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
            // The threshold is a percentage: 0.5 and 100.5 are refused, 50 is accepted.
            Assert.Throws<InvalidOperationException>(() => pool.PoolRefillThreshold = 0.5f);
            Assert.Throws<InvalidOperationException>(() => pool.PoolRefillThreshold = 100.5f);
            int created = 0;
            pool.PoolRefillThreshold = 50;
            pool.ItemFactory = () => { created++; return new PoolItem(); };

            // All four slots taken. One drained slot of four is not yet refilled and created stays
            // 4; a second brings the pool to the 50 percent threshold and both slots are filled, 4
            // to 6, handed out from the next call on.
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
        public void ListPoolHandsAnItemToOneCallerOnly()
        {
            PoolItem item = null;
            var pool = new ListPool<PoolItem>(1) { ItemFactory = () => item = new PoolItem() };
            // Fills the one slot before the race is set up, so the item exists to hook.
            pool.RefreshPool();
            PoolItem takenMeanwhile = null;
            // Another caller takes the item while the outer call is between reading InUse and
            // claiming it; the outer call must then get null rather than the same item.
            item.AfterInUseRead = () => takenMeanwhile = pool.GetAvailableItem();

            Assert.Null(pool.GetAvailableItem());
            Assert.Same(item, takenMeanwhile);
        }

        [Fact]
        public void DrainingAChannelThatFailsToCloseAbortsIt()
        {
            var pool = new ListPool<StandbyChannel<ICalculator>>(1) { ItemFactory = () => new StandbyChannel<ICalculator>(new ChannelFailingToClose(), TimeSpan.FromMilliseconds(100)) };
            var standby = pool.GetAvailableItem();
            ((ICommunicationObject)standby.Channel).Open();
            standby.EndCall();
            Thread.Sleep(200);

            // The expired channel is drained here; its Close throws, so it must be aborted and
            // replaced.
            pool.RefreshPool();

            Assert.Equal(CommunicationState.Closed, StateOf(standby.Channel));
            Assert.NotSame(standby, pool.GetAvailableItem());
        }

        [Fact]
        public void DisposeClosesTheChannelFactory()
        {
            var factory = _service.CreateFactory();

            // Disposing the repository closes the factory it was given.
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
        private bool _inUse;

        /// <summary>
        /// Runs once, after InUse is read and before the reader gets the value, as another caller could.
        /// </summary>
        public Action AfterInUseRead { get; set; }

        /// <summary>
        /// The callback is cleared before it runs, because it reads InUse again through the pool
        /// and would otherwise run once more.
        /// </summary>
        public bool InUse
        {
            get
            {
                bool inUse = _inUse;
                var afterRead = AfterInUseRead;
                AfterInUseRead = null;
                if (afterRead != null)
                    afterRead();
                return inUse;
            }
            set { _inUse = value; }
        }

        public bool Drained { get; private set; }

        public void Expire()
        {
            // Cleared so the pool treats the item as free and checks its expiry.
            InUse = false;
            _expired = true;
        }

        public bool CheckItemExpiry() { return _expired; }

        public void DrainItem() { Drained = true; }
    }

    /// <summary>
    /// A channel that opens, but whose Close fails as one to a service that is gone can.
    /// </summary>
    public sealed class ChannelFailingToClose : ICalculator, ICommunicationObject
    {
        public CommunicationState State { get; private set; }

        /// <summary>
        /// Events are never raised; handlers are ignored.
        /// </summary>
        event EventHandler ICommunicationObject.Closed { add { } remove { } }
        event EventHandler ICommunicationObject.Closing { add { } remove { } }
        event EventHandler ICommunicationObject.Faulted { add { } remove { } }
        event EventHandler ICommunicationObject.Opened { add { } remove { } }
        event EventHandler ICommunicationObject.Opening { add { } remove { } }

        public void Open() { State = CommunicationState.Opened; }
        public void Open(TimeSpan timeout) { Open(); }
        /// <summary>
        /// Close always throws; only Abort brings the channel to Closed.
        /// </summary>
        public void Close() { throw new CommunicationException("The service is gone"); }
        public void Close(TimeSpan timeout) { Close(); }
        public void Abort() { State = CommunicationState.Closed; }
        public IAsyncResult BeginOpen(AsyncCallback callback, object state) { throw new NotSupportedException(); }
        public IAsyncResult BeginOpen(TimeSpan timeout, AsyncCallback callback, object state) { throw new NotSupportedException(); }
        public void EndOpen(IAsyncResult result) { throw new NotSupportedException(); }
        public IAsyncResult BeginClose(AsyncCallback callback, object state) { throw new NotSupportedException(); }
        public IAsyncResult BeginClose(TimeSpan timeout, AsyncCallback callback, object state) { throw new NotSupportedException(); }
        public void EndClose(IAsyncResult result) { throw new NotSupportedException(); }

        public void Record(int value) { }
        public int Add(int a, int b) { return a + b; }
        public void Fail() { }
    }
}
