using System;
using System.ServiceModel;
using Xunit;

namespace SolriDor.Tests
{
    [ServiceContract]
    public interface ICalculator
    {
        [OperationContract]
        void Record(int value);

        [OperationContract]
        int Add(int a, int b);

        [OperationContract]
        void Fail();
    }

    public class Calculator : ICalculator
    {
        public static int LastRecorded;

        public void Record(int value) { LastRecorded = value; }

        public int Add(int a, int b) { return a + b; }

        public void Fail() { throw new FaultException("failed on purpose"); }
    }

    /// <summary>
    /// Hosts Calculator on 127.0.0.1 for the tests of the "wcf" collection, at the client endpoint
    /// of the App.config, which the configuration-driven paths read.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        private readonly ServiceHost _host = new ServiceHost(typeof(Calculator));

        public EndpointAddress Address { get; private set; }

        public ServiceFixture()
        {
            Address = new ChannelFactory<ICalculator>("*").Endpoint.Address;
            _host.AddServiceEndpoint(typeof(ICalculator), new BasicHttpBinding(), Address.Uri);
            _host.Open();
        }

        /// <summary>
        /// Mono's channel Abort also disposes the inner factory of the ChannelFactory that made the
        /// channel, so here each channel comes from a factory of its own.
        /// </summary>
        private sealed class FactoryPerChannel : ChannelFactory<ICalculator>
        {
            public FactoryPerChannel(EndpointAddress address) : base(new BasicHttpBinding(), address)
            {
            }

            public override ICalculator CreateChannel(EndpointAddress address, Uri via)
            {
                return new ChannelFactory<ICalculator>(Endpoint.Binding, address).CreateChannel(address, via);
            }
        }

        public ChannelFactory<ICalculator> CreateFactory()
        {
            return new FactoryPerChannel(Address);
        }

        public void Dispose()
        {
            _host.Close();
        }
    }

    [CollectionDefinition("wcf")]
    public class WcfCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
