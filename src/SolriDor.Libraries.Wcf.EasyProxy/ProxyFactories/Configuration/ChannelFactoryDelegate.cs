/*
 * Declares a parameterless callback that yields a channel factory result for a contract.
 */
namespace SolriDor.Libraries.Wcf.EasyProxy.ProxyFactories.Configuration
{
    public delegate ChannelFactoryResult<TContract> ChannelFactoryDelegate<TContract>();
}
