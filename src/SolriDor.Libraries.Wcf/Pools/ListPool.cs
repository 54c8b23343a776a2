using System;
using System.Collections.Generic;
using System.Threading;

namespace SolriDor.Libraries.Wcf.Pools
{
    /// <summary>
    /// Class encapsulating a pool containing IPoolItems
    /// </summary>
    /// <typeparam name="TItem"></typeparam>
    public sealed class ListPool<TItem> where TItem : class, IPoolItem
    {
        /// <summary>
        /// Percentage in the range 1 to 100. A refill happens when the usable share of items falls
        /// to this value or below.
        /// </summary>
        private const float DEFAULT_POOL_REFILL_THRESHOLD = 75.0f;
        private const int DEFAULT_MAX_ITEMS = 10;

        /// <summary>
        /// Stays null until the first RefreshPool builds it. A null slot marks a dead item waiting
        /// for replacement.
        /// </summary>
        private volatile IList<TItem> _poolItems;
        private readonly object _poolRefreshLock = new object();
        private Func<TItem> _itemFactory;
        private int _maxItems;
        private float _poolRefillThreshold = DEFAULT_POOL_REFILL_THRESHOLD;

        /// <summary>
        /// Constructor initializing default parameters
        /// </summary>
        public ListPool() : this(DEFAULT_MAX_ITEMS)
        {}

        /// <summary>
        /// Constructor initializing the object with default parameters that specify
        /// the maximum amount of items for the pool.
        /// </summary>
        /// <param name="maxItems">Specifies the max items the pool can
        /// have initially. If percentage of available items goes bellow a threshold,
        /// the pool is refreshed. </param>
        public ListPool(int maxItems)
        {
            if (maxItems < 1)
                throw new ArgumentOutOfRangeException("maxItems");
            
            _maxItems = maxItems;
        }

        /// <summary>
        /// Property controlling the pool refill threshold as a
        /// percentage (i.e. between 0 and 100)
        /// </summary>
        public float PoolRefillThreshold
        {
            get { return _poolRefillThreshold; }
            set
            {
                // Values from 0 up to 1 are rejected too, so 0 cannot switch refilling off.
                if (value < 1.0 || value > 100.0)
                    throw new InvalidOperationException(
                        "Cannot have pool refill threshold below 1% or above 100%");
                _poolRefillThreshold = value;
            }
        }

        /// <summary>
        /// Property controlling the Item factory closure's creation and condition checking
        /// </summary>
        public Func<TItem> ItemFactory
        {
            get { return _itemFactory; }
            set
            {
                if (value == null)
                    throw new InvalidOperationException("Cannot set Item factory to null");

                _itemFactory = value;
            }
        }

        /// <summary>
        /// Exposed method on the pool to cause a refresh of non-matching pool
        /// items (based on conditions passed in to constructor)
        /// </summary>
        public void RefreshPool()
        {
            // Throws rather than building a pool whose slots could never be filled.
            if(ItemFactory == null)
                throw new InvalidOperationException("Pool being refreshed without specified Item Factory");

            //Lock & check if the pool refresh lock is available, if not the pool is already being refreshed so that's ok
            bool poolLocked = Monitor.TryEnter(_poolRefreshLock);
            if (poolLocked)
            {
                try
                {
                    if (_poolItems == null)
                    {
                        //Initialize pool Items - pool created for the first time
                        var poolItems = new List<TItem>(_maxItems);
                        // All items are created inside the lock. If the factory throws partway,
                        // _poolItems stays null and the next call starts over.
                        for (int i = 0; i < _maxItems; i++)
                        {
                            var poolItem = ItemFactory();
                            poolItems.Add(poolItem);
                        }
                        // Assigned only once the list is fully built, so readers never see a
                        // half-filled pool.
                        _poolItems = poolItems;
                    }
                    else
                    {
                        //Lock & remove nulls: create new items from provided factory
                        ReplenishUnusableItems();
                    }
                }
                finally
                {
                    Monitor.Exit(_poolRefreshLock);
                }
            }
        }

        /// <summary>
        /// Method to retrieve an available pool item if
        /// any available in the pool
        /// </summary>
        /// <returns>An available pool item or null</returns>
        public TItem GetAvailableItem()
        {
            //Initialize pool if it's not already initialized
            if (_poolItems == null)
                RefreshPool();

            // Still null when a concurrent refresh held the lock or initialisation failed. The
            // method then returns null.
            if (_poolItems != null)
            {
                int inactiveCount = 0;

                for (int i = 0; i < _poolItems.Count; i++)
                {
                    var item = _poolItems[i];

                    //Nulls from the pool count as inactive items
                    if (item == null)
                    {
                        inactiveCount++;
                        continue;
                    }

                    // Locked or expired items add to inactiveCount. An item locked by another
                    // caller is skipped but not counted.
                    if (!item.InUse &&
                        DistinguishItemUsage(item, i, ref inactiveCount))
                        return item;
                }

                // Runs only when no item could be handed out. The refill does not help this
                // caller, which still gets null.
                if (PoolRequiresRefill(inactiveCount))  //Only refill when needed
                    RefreshPool();

            }

            return default(TItem);
        }

        /// <summary>
        /// Method that calculates whether the pool has a sufficient
        /// amount of items in it. If it does not, the pool will be refreshed
        /// as to replenish dead items and make up for any new needs
        /// </summary>
        /// <param name="inactiveCount">Count of unusable items</param>
        /// <returns>Returns true if the pool needs a refresh</returns>
        private bool PoolRequiresRefill(int inactiveCount)
        {
            // For example, with 10 items, 3 inactive and a 75 threshold, (10-3)/10*100 = 70, which
            // is 75 or less, so a refill happens.
            if ((float)(_maxItems - inactiveCount) / _maxItems * 100.0f <= PoolRefillThreshold)
                return true;

            return false;
        }

        /// <summary>
        /// Method that iterates over underlying pool items and replenishes items
        /// that cannot be utilized
        /// </summary>
        private void ReplenishUnusableItems()
        {
            // Indexes up to _maxItems, which matches the list length set at initialisation.
            for (int i = 0; i < _maxItems; i++)
            {
                var item = _poolItems[i];

                //Null item = create new one
                if (item == null)
                {
                    var newItem = ItemFactory();
                    _poolItems[i] = newItem;

                    continue;
                }

                //Lock item so we're sure it's not being manipulated
                lock (item)
                {
                    // An item in use keeps its slot until its caller ends the call, expired or not.
                    if (item.InUse || !item.CheckItemExpiry())
                        continue;

                    //Drain underlying channel and replace with a new instance
                    item.DrainItem();
                    var newItem = ItemFactory();
                    _poolItems[i] = newItem;
                }
                    
            }
        }

        /// <summary>
        /// Method that identifies whether an item is unusable or not.
        /// </summary>
        /// <param name="item">Item to distinguish</param>
        /// <param name="poolIndex">Location item inhabits in the pool</param>
        /// <param name="inactiveCount">Ref parameter storing count of new inactive items</param>
        /// <returns>Return true if item is usable</returns>
        private bool DistinguishItemUsage(TItem item, int poolIndex, ref int inactiveCount)
        {
            // Claiming is done under the item's lock, and InUse is read again there, so two
            // callers cannot both mark the same item as in use.
            if (Monitor.TryEnter(item))
            {
                try
                {
                    if (item.InUse)
                        return false;

                    if (item.CheckItemExpiry())
                    {
                        inactiveCount++;
                        // The slot becomes null and the next refresh refills it.
                        item.InUse = false;

                        //Drain underlying channel and replace with null so 
                        //it will be replenished at a later point in time
                        item.DrainItem();
                        // A refresh may already have put a new item in the slot; that one stays.
                        if (_poolItems[poolIndex] == item)
                            _poolItems[poolIndex] = null;
                    }
                    else
                    {
                        // The caller now owns the item until EndCall clears InUse.
                        item.InUse = true;
                        return true;
                    }
                }
                finally
                {
                    Monitor.Exit(item);
                }
            }

            return false;
        }
    }
}
