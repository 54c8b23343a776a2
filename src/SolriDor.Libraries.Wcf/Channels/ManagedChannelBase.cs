using System.ServiceModel;

namespace SolriDor.Libraries.Wcf.Channels
{
    /// <summary>
    /// Abstract base class for a Wcf channel
    /// </summary>
    /// <typeparam name="TContract"></typeparam>
    public abstract class ManagedChannelBase<TContract>
    {
        /// <summary>
        /// Both fields refer to the same object. _commObject is the channel viewed through
        /// ICommunicationObject.
        /// </summary>
        protected readonly TContract _channel;
        protected readonly ICommunicationObject _commObject;

        /// <summary>
        /// Wcf channel associated with the class
        /// </summary>
        public TContract Channel { get { return _channel; } }

        /// <summary>
        /// Finish the wcf call (close the connection)
        /// </summary>
        public abstract void EndCall();

        /// <summary>
        /// Abort the wcf call (close the connection
        /// forcibly due to a fault)
        /// </summary>
        public abstract void AbortCall();

        protected ManagedChannelBase(TContract channel)
        {
            _channel = channel;
            // The cast throws InvalidCastException unless the channel implements
            // ICommunicationObject, which WCF proxies from CreateChannel do.
            _commObject = (ICommunicationObject)channel;
        }
    }
}
