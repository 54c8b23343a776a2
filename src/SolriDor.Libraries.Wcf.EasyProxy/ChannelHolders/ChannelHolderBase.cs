using System.ServiceModel;

namespace SolriDor.Libraries.Wcf.EasyProxy.ChannelHolders
{
    public abstract class ChannelHolderBase<TContract>
    {
		/// <summary>
		/// The channel is cast to ICommunicationObject, so TContract must be a channel proxy that
		/// supports that interface.
		/// </summary>
		protected readonly TContract _channel;
		protected readonly ICommunicationObject _commObject;

        protected ChannelHolderBase(TContract channel)
        {
			//Set the channel for the user to use, link to the ICommunicationObject of the channel
			_channel = channel;
            _commObject = (ICommunicationObject)channel;
        }

        public TContract Channel
        {
			get { return _channel; }
		}

        public abstract void EndCall();

        public abstract void AbortCall();
    }
}
