using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Threading;
using SolriDor.Libraries.SharedCode;
using SolriDor.Libraries.Wcf.EasyProxy.CallBehaviors;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators.Factories;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelAllocators.Settings;
using SolriDor.Libraries.Wcf.EasyProxy.ChannelHolders;
using SolriDor.Libraries.Wcf.EasyProxy.Pools;
using SolriDor.Libraries.Wcf.EasyProxy.ProxyFactories;
using Xunit;

namespace SolriDor.Tests
{
    /// <summary>
    /// Shares the service fixture with WcfTests; tests in one collection do not run in parallel,
    /// which these need because they change static configuration and Calculator.LastRecorded.
    /// </summary>
    [Collection("wcf")]
    public class EasyProxyTests
    {
        private readonly ServiceFixture _service;

        public EasyProxyTests(ServiceFixture service)
        {
            _service = service;
        }

        private PooledChannelAllocator<ICalculator> ReadyPoolAllocator(PoolChannelAllocatorSettings settings)
        {
            var factory = _service.CreateFactory();
            return new PooledChannelAllocator<ICalculator>(factory, factory.Endpoint, settings);
        }

        [Fact]
        public void ProxyWithTheDefaultConfigurationReachesTheService()
        {
            var proxy = EasyProxyFactory.CreateProxy<ICalculator>();

            proxy.Record(11);
            Assert.Equal(11, Calculator.LastRecorded);
            Assert.Equal(9, proxy.Add(4, 5));
        }

        [Fact]
        public void ProxyTakesItsChannelsFromThePooledAllocatorOfTheConfiguration()
        {
            var configuration = EasyProxyFactory.GetConfiguration<ICalculator>();
            PooledChannelAllocator<ICalculator> allocator = null;
            // The configuration is static and shared by all proxies of ICalculator, so it is reset
            // in the finally block for the other tests.
            configuration.ChannelAllocatorFactory = (factory, endpoint) =>
                allocator = new PooledChannelAllocator<ICalculator>(factory, endpoint, new PoolChannelAllocatorSettings { ReadyChannelMax = 1, StandbyChannelMax = 0 });
            try
            {
                Assert.Equal(3, EasyProxyFactory.CreateProxy<ICalculator>().Add(1, 2));

                // With one ready slot and no standby, the channel the call returned is the one
                // handed out again, still open.
                var holder = allocator.GetAvailableChannel();
                Assert.IsType<ReadyChannelHolder<ICalculator>>(holder);
                Assert.Equal(CommunicationState.Opened, WcfTests.StateOf(holder.Channel));
            }
            finally
            {
                configuration.ResetToDefaults();
            }
        }

        [Fact]
        public void ServiceExceptionAbortsTheChannelAndReachesTheCaller()
        {
            var allocator = ReadyPoolAllocator(new PoolChannelAllocatorSettings { ReadyChannelMax = 1, StandbyChannelMax = 0 });
            var proxy = EasyProxyFactory.CreateProxy(new DefaultCallBehavior<ICalculator>(allocator));
            Assert.Equal(7, proxy.Add(3, 4));
            var ready = allocator.GetAvailableChannel();
            Assert.Equal(CommunicationState.Opened, WcfTests.StateOf(ready.Channel));
            // Returned to the pool so that the failing call below takes this same channel.
            ready.EndCall();

            // ThrowsAny, because the fault may arrive wrapped; the base exception is checked
            // below.
            var error = Assert.ThrowsAny<Exception>(() => proxy.Fail());

            Assert.IsType<FaultException>(error.GetBaseException());
            Assert.Equal(CommunicationState.Closed, WcfTests.StateOf(ready.Channel));
            // The aborted channel's slot is freed and refilled: a transient channel now, a ready one next.
            Assert.IsType<TransientChannelHolder<ICalculator>>(allocator.GetAvailableChannel());
            Assert.IsType<ReadyChannelHolder<ICalculator>>(allocator.GetAvailableChannel());
        }

        [Fact]
        public void RefreshReplacesAnExpiredChannelOnlyOnceItsCallerIsDone()
        {
            var allocator = ReadyPoolAllocator(new PoolChannelAllocatorSettings { ReadyChannelMax = 1, StandbyChannelMax = 0, MaxChannelOpenTime = TimeSpan.FromMilliseconds(100) });
            var expired = allocator.GetAvailableChannel();
            // 200 ms is past the 100 ms MaxChannelOpenTime, so the channel has expired.
            Thread.Sleep(200);

            // The channel is still in use, so this refresh must leave it open; the call below
            // still reaches the service.
            allocator.RefreshChannelPools();
            Assert.Equal(5, expired.Channel.Add(2, 3));
            expired.EndCall();
            // Only now, with the call ended, is the expired channel closed and replaced.
            allocator.RefreshChannelPools();

            Assert.Equal(CommunicationState.Closed, WcfTests.StateOf(expired.Channel));
            Assert.NotSame(expired, allocator.GetAvailableChannel());
        }

        [Fact]
        public void DrainingAChannelThatFailsToCloseAbortsItAndFreesItsSlot()
        {
            var pool = new ResourceListPool<ReadyChannelHolder<ICalculator>>(1) { ResourceItemFactory = () => new ReadyChannelHolder<ICalculator>(new ChannelFailingToClose(), TimeSpan.FromMilliseconds(100)) };
            var ready = pool.GetAvailableResource();
            ready.EndCall();
            Thread.Sleep(200);

            // The expired item is drained here: its Close throws, so it is aborted, and this call
            // gets nothing; the freed slot is filled on the next call.
            Assert.Null(pool.GetAvailableResource());

            Assert.Equal(CommunicationState.Closed, WcfTests.StateOf(ready.Channel));
            Assert.NotNull(pool.GetAvailableResource());
        }

        /// <summary>
        /// Cases: negative ready size, negative standby size, both sizes zero, negative open time.
        /// </summary>
        [Theory]
        [InlineData(-1, 1, 0)]
        [InlineData(1, -1, 0)]
        [InlineData(0, 0, 0)]
        [InlineData(1, 1, -1)]
        public void PoolSettingsRefuseNegativeSizesBothZeroAndNegativeTime(int ready, int standby, int seconds)
        {
            var settings = new PoolChannelAllocatorSettings { ReadyChannelMax = ready, StandbyChannelMax = standby, MaxChannelOpenTime = TimeSpan.FromSeconds(seconds) };

            Assert.Throws<InvalidOperationException>(() => ReadyPoolAllocator(settings));
        }

        [Fact]
        public void ResourceListPoolDrainsExpiredItemsAndRefillsAtItsThreshold()
        {
            int created = 0;
            // Four slots. After the first item is drained and three others are handed out, four
            // items exist and none is free; the next call creates a fifth into the freed slot but
            // returns null, and the call after hands it out.
            var pool = new ResourceListPool<PoolItem>(4) { ResourceItemFactory = () => { created++; return new PoolItem(); } };

            var first = pool.GetAvailableResource();
            first.Expire();
            Assert.NotSame(first, pool.GetAvailableResource());
            Assert.True(first.Drained);
            pool.GetAvailableResource();
            pool.GetAvailableResource();
            Assert.Equal(4, created);
            Assert.Null(pool.GetAvailableResource());
            Assert.Equal(5, created);
            Assert.NotNull(pool.GetAvailableResource());
        }

        [Fact]
        public void PoolFactoriesCanBeReplacedAndReset()
        {
            PoolChannelAllocatorSettings received = null;
            ResourceListPool<ReadyChannelHolder<ICalculator>> replacement = null;
            PooledChannelResourceProviderFactory<ICalculator>.ReadyChannelHolderFactory = s =>
            {
                received = s;
                // A one-slot pool, though the settings ask for three, shows that the returned pool
                // is used as it is.
                return replacement = new ResourceListPool<ReadyChannelHolder<ICalculator>>(1);
            };
            var settings = new PoolChannelAllocatorSettings { ReadyChannelMax = 3, ReadyChannelRefillThreshold = 40 };
            try
            {
                Assert.Equal(CommunicationState.Opened, WcfTests.StateOf(ReadyPoolAllocator(settings).GetAvailableChannel().Channel));
                Assert.Same(settings, received);
                // The refill threshold of the settings is applied to the pool the replacement
                // factory returns.
                Assert.Equal(40f, replacement.ResourceRefillThreshold);
            }
            finally
            {
                PooledChannelResourceProviderFactory<ICalculator>.ResetFactoryMethods();
            }
            received = null;
            // After the reset the replacement factory is no longer called.
            ReadyPoolAllocator(settings);
            Assert.Null(received);
        }

        [Fact]
        public void ExceptionUtilitiesIndentsEachInnerExceptionOneLevelDeeper()
        {
            var error = new InvalidOperationException("outer", new ArgumentException("inner"));
            string outer = "[\"outer\" - System.InvalidOperationException]" + Environment.NewLine;
            string inner = "[\"inner\" - System.ArgumentException]" + Environment.NewLine;

            // Depth 1 gives the outer exception one tab; with true, each inner one gets one tab
            // more, and with false it keeps the same depth.
            Assert.Equal("\t" + outer + "\t\t" + inner, ExceptionUtilities.FormatExceptionDepth(error, 1, true));
            Assert.Equal("\t" + outer + "\t" + inner, ExceptionUtilities.FormatExceptionDepth(error, 1, false));
            // Without a depth there is no indent.
            Assert.Equal(outer, ExceptionUtilities.FormatException(error));
            Assert.Throws<ArgumentOutOfRangeException>(() => ExceptionUtilities.FormatException(error, -1));
            Assert.Throws<ArgumentOutOfRangeException>(() => ExceptionUtilities.FormatExceptionDepth(error, -1, true));
        }

        [Fact]
        public void LoggingWritesToTheTraceListeners()
        {
            var output = new StringWriter();
            var listener = new TextWriterTraceListener(output);
            Trace.Listeners.Add(listener);
            try
            {
                Logging.Info("info {0}", 1);
                Logging.Debug("debug");
                // The exception message holds braces and must reach the output as it is; only
                // "error {0}" is formatted with the arguments.
                Logging.Error(new InvalidOperationException("broken {x}"), "error {0}", 2);
                // Flushed while the listener is still registered, so the output is complete when
                // read below.
                listener.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            Assert.Contains("info 1", output.ToString());
            // Debug messages are not written to the listeners here.
            Assert.DoesNotContain("debug", output.ToString());
            // The exception follows the message on its own line, one tab deep.
            Assert.Contains("error 2" + Environment.NewLine + "\t[\"broken {x}\" - System.InvalidOperationException]", output.ToString());
        }
    }
}
