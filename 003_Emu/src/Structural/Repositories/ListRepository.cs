/*
 * Generic base for repositories that keep their items in a List<T> and expose it through the
 * IRepository<T> members. There are two kinds of lookup. GetItem searches linearly for an item
 * whose Index equals the argument, while the indexer works by list position. Both list properties
 * return and accept the live list, so callers share it with the repository instead of getting a
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Emu.Geometry.Base;


namespace Emu.Structural.Repositories
{
    public abstract class ListRepository<T> : IRepository<T> where T : IIndexable
    {

        protected List<T> _internalStore;

        public ListRepository()
        {
            _internalStore = new List<T>();
        }

        #region methods

        /// <summary>
        /// Gets the item with with the "IndexInModel"
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public T GetItem(int index)
        {
            // Linear search that returns the first item with a matching Index. When nothing
            // matches the result is default(T), which is null for reference types.
            foreach (var item in _internalStore)
            {
                if (item.Index == index)
                {
                    return item;
                }
            }

            return default(T);
        }


        #endregion

        #region properties
        public T this[int i]
        {
            get
            {
                // Works by position, not by Index, so a position outside 0..Count-1 throws
                // ArgumentOutOfRangeException from the list.
                return _internalStore[i];
            }
            set
            {
                _internalStore[i] = value;
            }
        }



        public List<T> InternalList
        {
            get { return _internalStore; }
            // Assigning replaces the store with the caller's list itself, not a copy of it.
            set { _internalStore = value; }
        }
        public ICollection<T> InternalStore
        {
            // Assigning null to the setter below passes null to the List<T> copy constructor,
            // which throws ArgumentNullException.
            get { return _internalStore; }
            // A collection that is not a List is copied into a new one.
            set { _internalStore = value as List<T> ?? new List<T>(value); }
        }

        #endregion




        #region ICollection Implementations

        public int Count
        {
            get { return _internalStore.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(T item)
        {
            _internalStore.Add(item);
        }


        public void Clear()
        {
            _internalStore.Clear();
        }

        public bool Contains(T item)
        {
            return _internalStore.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _internalStore.CopyTo(array, arrayIndex);
        }

        public bool Equals(IRepository<T> other)
        {
            // Equality means the same instance, so two repositories with the same contents are not
            // equal.
            return ReferenceEquals(this, other);
        }

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            // Adding or removing items while this enumeration is running makes List<T>'s
            // enumerator throw InvalidOperationException.
            return InternalStore.GetEnumerator();
        }

        public bool Remove(T item)
        {
            return _internalStore.Remove(item);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
