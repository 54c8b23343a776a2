using System;
using System.Collections.Generic;
using System.Threading;

namespace SolriDor.Libraries.Wcf.EasyProxy.Pools
{
    /// <summary>
    /// A fixed-length list of items; null slots are empty and are filled on the next refresh.
    /// </summary>
    public sealed class ResourceListPool<TResource> : IResourceItemProvider<TResource>
        where TResource : class, IResourceItem
    {
        #region Constructors
        private const float DEFAULT_POOL_REFILL_THRESHOLD = 75;
        private const int DEFAULT_MAX_ITEMS = 10;

        public ResourceListPool()
            : this(DEFAULT_MAX_ITEMS)
        {
        }

        public ResourceListPool(int maxItems)
        {
            // A pool needs at least one slot, so the threshold percentage never divides by zero.
            if (maxItems < 1)
            {
                throw new ArgumentOutOfRangeException("maxItems");
            }

            _maxItems = maxItems;
        }
        #endregion

        readonly object _poolRefreshLock = new object();
        /// <summary>
        /// Volatile so readers see the list once the refresh publishes it whole.
        /// </summary>
        private volatile IList<TResource> _poolItems;
        private Func<TResource> _resourceItemFactory;
        private float _poolRefillThreshold = DEFAULT_POOL_REFILL_THRESHOLD;
        private int _maxItems;

        public float ResourceRefillThreshold
        {
            get { return _poolRefillThreshold; }
            set
            {
                // Valid range is 1 to 100, e.g. 75 refills once 25 percent or more of slots are
                // unusable.
                if (value < 1 || value > 100)
                {
                    throw new InvalidOperationException("Cannot have pool refill threshold below 1% or above 100%");
                }
                _poolRefillThreshold = value;
            }
        }

        public Func<TResource> ResourceItemFactory
        {
            get { return _resourceItemFactory; }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException("Cannot set Item factory to null");
                }
                _resourceItemFactory = value;
            }
        }

        public void RefreshResources()
        {
            if (ResourceItemFactory == null)
            {
                throw new InvalidOperationException("Pool being refreshed without specified Item Factory");
            }
            //Only fill the pool if it not currently being filled, otherwise pass
            if (Monitor.TryEnter(_poolRefreshLock))
            {
                try
                {
                    //If the list is null
                    if (_poolItems == null)
                    {
                        //Create a list of this length
                        List<TResource> newPoolItems = new List<TResource>(_maxItems);

                        //Fill the entire list
                        for (int i = 0; i < _maxItems; i++)
                        {
                            // A factory exception leaves the list null, and the next call tries
                            // the full fill again.
                            TResource item = ResourceItemFactory();
                            newPoolItems.Add(item);
                        }
                        // The list is published only after every item exists, so readers never see
                        // a part-filled first list.
                        _poolItems = newPoolItems;
                    }
                    else //The pool is currently filled with items
                    {
                        //Replenish any broken or empty pool slots to be ready for GetResource
                        ReplenishUnusableItems();
                    }
                }
                finally
                {
                    //Release the lock
                    Monitor.Exit(_poolRefreshLock);
                }
            }
        }

        public TResource GetAvailableResource()
        {
            //If pool has never been initialised, refresh it
            if (_poolItems == null)
            {
                // A concurrent first refresh makes this return with the list still null, so the
                // caller gets null.
                RefreshResources();
            }
            //If the pool is still null, default to null (most reference types default to null anyway)
            if (_poolItems != null)
            {
                int numberOfSlotsUnavailable = 0;

                for (int i = 0; i < _poolItems.Count; i++)
                {
                    TResource item = _poolItems[i];

                    //If the item is null it means we haven't got time to switch out this 
                    if (item == null)
                    {
                        numberOfSlotsUnavailable++;
                    }
                    else if (Monitor.TryEnter(item))
                    {
                        try
                        {
                            //If its not in use, check the total item event. Break if its valid
                            if (!item.InUse && DistinguishItemUsage(item, i, ref numberOfSlotsUnavailable))
                            {
                                return item;
                            }
                        }
                        finally
                        {
                            Monitor.Exit(item);
                        }
                    }
                }

                //Once we have checked all the list for availability, if the pool is filled past the refill threshold specified, call a refill
                if (PoolRequiresRefill(numberOfSlotsUnavailable))
                {
                    // Runs on the calling thread before it gets null, so the replacement cost
                    // falls on that call.
                    RefreshResources();
                }
            }

            return null;
        }

        #region Helpers
		 
        private bool PoolRequiresRefill(int unavailableCount)
        {
            // For example, 10 slots with 3 unavailable gives 70 percent, which is at or below 75
            // and starts a refill.
            float currentPercentageFull = ((_maxItems - unavailableCount) / (float)_maxItems) * 100;
            return (currentPercentageFull <= ResourceRefillThreshold);
        }

        private void ReplenishUnusableItems()
        {
            // Uses _maxItems as the length, which matches the list built by the first fill.
            for (int i = 0; i < _maxItems; i++)
            {
                TResource value = _poolItems[i];
                if (value == null)
                {
                    //null means pool just hasn't got round to creating the item yet, so create it
                    TResource newItem = ResourceItemFactory();
                    _poolItems[i] = newItem;
                }
                else
                {
                    // The lock keeps a caller from taking the item while it is checked and
                    // replaced.
                    lock (value)
                    {
                        //Check the expiry of the item; an item in use is left to its caller
                        if (!value.InUse && value.CheckItemExpiry())
                        {
                            //Drain the item down (silent failure)
                            value.DrainItem();

                            //Create a new object in its place
                            TResource newItem = ResourceItemFactory();
                            _poolItems[i] = newItem;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true and marks the item taken if it still works; otherwise drains it and empties
        /// its slot.
        /// </summary>
        private bool DistinguishItemUsage(TResource item, int poolIndex, ref int inactiveCount)
        {
            //ONLY checked when in those tiny timeframes when pool isn't being refreshed
            //hence why regular lock statements are for sub 1ms approximately
            if (item.CheckItemExpiry())
            {
                inactiveCount++;
                item.InUse = false;

                //Drain the item, that way if its faulted/idle, it dies nicely
                item.DrainItem();
                //Free up this pool slot for replenishing, unless a refresh has already refilled it
                if (_poolItems[poolIndex] == item)
                {
                    _poolItems[poolIndex] = null;
                }
            }
            else //Otherwise the item still functions and we set it in use ready for returning to a consumer
            {
                item.InUse = true;
                return true;
            }
            return false;
        }
        #endregion
    }
}
