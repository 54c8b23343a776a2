using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using SolriDor.Libraries.Wcf.Channels;

namespace SolriDor.Libraries.Wcf.Abstraction
{
    /// <summary>
    /// Interface abstracting away the allocation of a Wcf Channel against the 
    /// underlying service interface
    /// </summary>
    /// <typeparam name="TContract"></typeparam>
    public interface IChannelAllocationStrategy<TContract>
    {
        /// <summary>
        /// Used to inject the channel factory and endpoint information into
        /// the strategy so the correct channel can be created
        /// </summary>
        /// <param name="channelFactory">WCF channel factory</param>
        /// <param name="endpoint">Endpoint of the hosted WCF service</param>
        void SetChannelFactory(IChannelFactory<TContract> channelFactory, ServiceEndpoint endpoint);

        /// <summary>
        /// Method to retrieve the available channel for a 
        /// wcf call conforming to the implemented interface
        /// </summary>
        /// <returns>Managed channel bound to the specific WCF endpoint</returns>
        ManagedChannelBase<TContract> GetAvailableChannel();
    }
}
