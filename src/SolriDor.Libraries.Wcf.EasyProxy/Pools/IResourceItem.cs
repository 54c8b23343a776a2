namespace SolriDor.Libraries.Wcf.EasyProxy.Pools
{
    /// <summary>
    /// A pooled resource; InUse marks whether it is checked out, and expired items must be drained
    /// before they are dropped.
    /// </summary>
    public interface IResourceItem
    {
        bool InUse { get; set; }

        /// <summary>
        /// Tests for expiry. Pool resource item
        /// should recycle expired item, or replace
        /// it with a new item.
        /// </summary>
        /// <returns>True if expired, false otherwise</returns>
        bool CheckItemExpiry();

        /// <summary>
        /// When item is finished with you must drain it of any resource. If for example
        /// it is a COM object then release all resources here.
        /// </summary>
        void DrainItem();
    }
}
