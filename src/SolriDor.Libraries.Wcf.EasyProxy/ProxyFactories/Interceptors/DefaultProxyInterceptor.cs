/*
 * Interceptor that hands every proxied method call to a call behavior, passing the target method
 * and arguments and returning the behavior's result.
 */
using System;
using LinFu.DynamicProxy;
using SolriDor.Libraries.Wcf.EasyProxy.CallBehaviors;

namespace SolriDor.Libraries.Wcf.EasyProxy.ProxyFactories.Interceptors
{
    internal class DefaultProxyInterceptor<TContract> : IInvokeWrapper
    {
        private readonly CallBehaviorBase<TContract> _callBehavior;

        public DefaultProxyInterceptor(CallBehaviorBase<TContract> callBehavior)
        {
            // A null behavior fails here at construction rather than on the first proxied call.
            if (callBehavior == null)
                throw new ArgumentNullException("callBehavior");

            _callBehavior = callBehavior;
        }

        #region IInvokeWrapper Members

        public void BeforeInvoke(InvocationInfo info)
        {
        }

        public object DoInvoke(InvocationInfo info)
        {
            // The behavior's return value becomes the proxy method's return value.
            return _callBehavior.InvokeOperation(info.TargetMethod, info.Arguments);
        }

        public void AfterInvoke(InvocationInfo info, object returnValue)
        {
        }

        #endregion
    }
}
