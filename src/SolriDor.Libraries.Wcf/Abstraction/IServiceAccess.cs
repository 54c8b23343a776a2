using System;

namespace SolriDor.Libraries.Wcf.Abstraction
{
    /// <summary>
    /// Interface abstracting away the access of a Wcf service
    /// </summary>
    /// <typeparam name="TContract"></typeparam>
    public interface IServiceAccess<TContract>
    {
        /// <summary>
        /// Method used to implement access to the WCF interface on a 
        /// high level, with a call delegate that takes in a channel
        /// and performs the WCF call
        /// </summary>
        /// <param name="callDelegate"></param>
        void AccessInterface(Action<TContract> callDelegate);

        /// <summary>
        /// Method used to implement access to the WCF interface on a 
        /// high level, with a call delegate that takes in a channel
        /// as well as outputting a result (i.e. return value) and
        /// performs the WCF call
        /// </summary>
        TResult AccessInterface<TResult>(Func<TContract, TResult> callDelegate);
    }
}
