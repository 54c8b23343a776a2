using System;

namespace SolriDor.Libraries.Wcf.EasyProxy.Pools
{
    public interface IResourceItemProvider<TResource> where TResource : class, IResourceItem
    {
        /// <summary>
        /// Retrieve next available resource
        /// </summary>
        /// <returns>Resource</returns>
        TResource GetAvailableResource();

        /// <summary>
        /// If pool is empty and use set request adds more
        /// instances to the pool
        /// </summary>
        void RefreshResources();

        /// <summary>
        /// Used to create new items whenever the pool is refilled.
        /// </summary>
        Func<TResource> ResourceItemFactory { get; set; }

        /// <summary>
        /// Ensures that there are always some resources available in the pool. Resource is added when the number of free resources falls bellow this threshold percentage.
        /// </summary>
        float ResourceRefillThreshold { get; set; }

    }
}
