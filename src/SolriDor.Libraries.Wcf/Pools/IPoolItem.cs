namespace SolriDor.Libraries.Wcf.Pools
{
    /// <summary>
    /// Interface describing Items contained within a pool
    /// </summary>
    public interface IPoolItem
    {
        /// <summary>
        /// The pool marks the item in use when it hands it out. EndCall on the channel clears it.
        /// </summary>
        bool InUse { get; set; }
        /// <summary>
        /// True means the item can no longer be used and will be drained and replaced.
        /// </summary>
        bool CheckItemExpiry();
        void DrainItem();
    }
}
