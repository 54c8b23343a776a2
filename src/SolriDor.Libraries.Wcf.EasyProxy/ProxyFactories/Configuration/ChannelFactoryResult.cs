/*
 * Pairs a channel factory with the endpoint whose address channels are created for.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace SolriDor.Libraries.Wcf.EasyProxy.ProxyFactories.Configuration
{
    public sealed class ChannelFactoryResult<TContract>
    {
		private readonly IChannelFactory<TContract> _channelFactory;
		private readonly ServiceEndpoint _endpoint;

        /// <summary>
        /// Neither argument is checked for null here.
        /// </summary>
        public ChannelFactoryResult(IChannelFactory<TContract> channelFactory, ServiceEndpoint endpoint)
        {
			_channelFactory = channelFactory;
			_endpoint = endpoint;
        }

        /// <summary>
        /// With a concrete ChannelFactory, the endpoint is read from its Endpoint property, so
        /// callers pass only the factory.
        /// </summary>
        public ChannelFactoryResult(ChannelFactory<TContract> channelFactory)
        {
			_channelFactory = channelFactory;
			_endpoint = channelFactory.Endpoint;
        }

        public IChannelFactory<TContract> ChannelFactory
        {
			get { return _channelFactory; }
		}
        
        public ServiceEndpoint Endpoint
        {
			get { return _endpoint; }
		}
    }
}
