/*
 * Keeps a fixed-size pool of preallocated T instances, in which the first count entries are the
 * active ones. Add hands out the next inactive instance without resetting it. Remove swaps the
 * removed instance with the last active entry. foreach walks the active entries through a struct
 * enumerator, and ReverseIterator walks them backwards. Capacity never grows, and the order of
 * active entries changes on removal.
 */
using System.Collections;
using System.Collections.Generic;
using LorlaZa.ChompyChompChomp.Data;

namespace LorlaZa.ChompyChompChomp.Framework
{
    sealed class ClientData<T> where T : class, new()
    {
        #region Fields and Properties
        
        /// <summary>
        /// Each access builds a new enumerator from the current count.
        /// </summary>
        internal ReverseEnumerator ReverseIterator { get { return new ReverseEnumerator(data, count); } }

        readonly T[] data;
        int count;

        #endregion

        #region Internal Classes...

        /// <summary>
        /// foreach finds this through GetEnumerator by pattern, with no interface involved, so
        /// iterating allocates nothing; count is captured at creation, so entries added during a
        /// loop are not visited.
        /// </summary>
        internal struct Enumerator
        {
        #region Constructor

            public Enumerator(T[] items, int count)
            {
                this.items = items;
                this.count = count;
                index = 0;
                current = default(T);
            }

        #endregion

        #region Public Methods

            public void Dispose()
            {
            }

            public bool MoveNext()
            {
                if (index < count)
                {
                    current = items[index++];
                    return true;
                }

                current = default(T);
                return false;
            }

            public void Reset()
            {
                index = 0;
                current = default(T);
            }

        #endregion

        #region Other

            public T Current
            {
                get { return current; }
            }

            readonly T[] items;
            readonly int count;
            int index;
            T current;

        #endregion
        }

        /// <summary>
        /// Runs from the last active entry to the first, so removing the current entry only swaps
        /// in an entry that was already visited; GetEnumerator returns this as an interface, which
        /// boxes a copy of the struct.
        /// </summary>
        internal struct ReverseEnumerator : IEnumerable<T>, IEnumerator<T>
        {
        #region Fields and Properties
            
            readonly T[] items;
            int index;
            T current;

        #endregion

        #region Constructor

            public ReverseEnumerator(T[] items, int count)
            {
                this.items = items;
                this.index = count;
                this.current = default(T);
            }

        #endregion

        #region Public Methods

            void System.IDisposable.Dispose()
            {
            }

            bool System.Collections.IEnumerator.MoveNext()
            {
                if (index > 0)
                {
                    current = items[--index];
                    return true;
                }

                current = default(T);
                return false;
            }

            void System.Collections.IEnumerator.Reset()
            {
                index = 0;
                current = default(T);
            }

            public IEnumerator<T> GetEnumerator()
            {
                return this;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this;
            }

            T IEnumerator<T>.Current
            {
                get { return current; }
            }

            object IEnumerator.Current
            {
                get { return current; }
            }

        #endregion
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Every slot is filled up front, so Add never allocates.
        /// </summary>
        internal ClientData(int numberOfItems)
        {
            data = new T[numberOfItems];
            for (int i = 0; i < numberOfItems; ++i)
                data[i] = new T();
        }

        #endregion

        #region Public Methods

        public Enumerator GetEnumerator()
        {
            return new Enumerator(data, count);
        }
        
        /// <summary>
        /// Capacity is fixed: calling Add when count equals the array length throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal T Add()
        {
            return data[count++];
        }

        /// <summary>
        /// The item must be active and is found by reference. Example: with [A, B, C] active,
        /// removing A leaves [C, B] active and parks A in slot 2 for reuse; removing the last
        /// active entry only decrements count.
        /// </summary>
        internal void Remove(T item)
        {
            T removed = null;
            var index = -1;
            while (removed == null)
            {
                if (data[++index] == item)
                    removed = data[index];
            }

            if (index != --count)
            {
                data[index] = data[count];
                data[count] = removed;
            }
        }

        #endregion
    }
}
