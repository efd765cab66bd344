/*
 * Provides a fixed-capacity list backed by one array allocated in the constructor, where count
 * marks how many leading slots are in use. Add never grows the array, so adding more than maxItems
 * items throws IndexOutOfRangeException. The struct enumerators copy the array reference and the
 * count when they are created and walk that prefix forward or backward, so foreach runs without
 * allocating.
 */
using System.Collections.Generic;

namespace LorlaZa.SandwichFramework
{
    internal sealed class SimpleList <T>
    {
        /// <summary>
        /// Default equality comparer for T, which Remove uses to find the first matching item.
        /// </summary>
        private readonly EqualityComparer <T> equalityComparer;
        private readonly T[]                  list;
        private int                           count;

        internal SimpleList(int maxItems)
        {
            this.list            = new T[maxItems];
            this.count           = 0;
            this.equalityComparer = EqualityComparer <T>.Default;
        }

        internal int Count
        {
            get { return this.count; }
        }

        internal bool IsEmpty
        {
            get { return this.count == 0; }
        }

        internal ReverseEnumerator ReverseIterator
        {
            get { return new ReverseEnumerator(this.list, this.count); }
        }

        internal T this [int index]
        {
            get { return this.list[index]; }
        }

        public Enumerator GetEnumerator()
        {
            return new Enumerator(this.list, this.count);
        }

        internal void Add(T item)
        {
            this.list[this.count++] = item;
        }

        /// <summary>
        /// Only the count is reset; the old items stay referenced in the array until they are
        /// overwritten.
        /// </summary>
        internal void Clear()
        {
            this.count = 0;
        }

        /// <summary>
        /// This list's capacity must be at least the two counts combined; its old contents are
        /// replaced, not appended to.
        /// </summary>
        internal void Combine(SimpleList <T> firstList, SimpleList <T> secondList)
        {
            System.Array.Copy(firstList.list, 0, this.list, 0, firstList.count);
            System.Array.Copy(secondList.list, 0, this.list, firstList.count, secondList.count);
            this.count = firstList.count + secondList.count;
        }

        internal void CopyTo(SimpleList <Screen> target)
        {
            // The whole backing array is copied, not just the used part, so the target's capacity
            // must be at least this list's capacity.
            this.list.CopyTo(target.list, 0);
            target.count = this.count;
        }

        internal void Remove(T item)
        {
            // Removes only the first match and shifts the later items down one slot to keep their
            // order; for [a, b, c, d], removing b gives [a, c, d] with count 3. An item that is
            // not in the list leaves it unchanged.
            for(int i = 0;i < this.count;i ++)
            {
                if(this.equalityComparer.Equals(this.list[i], item))
                {
                    int next = i + 1;
                    int remaining = this.count - next;

                    if(remaining > 0)
                    {
                        System.Array.Copy(this.list, next, this.list, i, remaining);
                    }

                    this.count --;

                    return;
                }
            }
        }

        internal struct Enumerator
        {
            private readonly int   count;
            private readonly T[]   items;
            private T              current;
            private int            index;

            internal Enumerator(T [] items, int count)
            {
                this.items   = items;
                this.count   = count;
                this.index   = 0;
                this.current = default(T);
            }

            public T Current
            {
                get { return this.current; }
            }

            public void Dispose()
            {
            }

            /// <summary>
            /// Stops at the count captured when the enumerator was made, so items added afterwards
            /// are not visited.
            /// </summary>
            public bool MoveNext()
            {
                if(this.index < this.count)
                {
                    this.current = this.items[this.index ++];
                    return true;
                }

                this.current = default(T);

                return false;
            }

            public void Reset()
            {
                this.index   = 0;
                this.current = default(T);
            }
        }

        internal struct ReverseEnumerator
        {
            private readonly T[]   items;
            private T              current;
            private int            index;

            /// <summary>
            /// Starts one past the last used item, so the first MoveNext pre-decrements to index
            /// count - 1.
            /// </summary>
            internal ReverseEnumerator(T [] items, int count)
            {
                this.items   = items;
                this.index   = count;
                this.current = default(T);
            }

            public T Current
            {
                get { return this.current; }
            }

            public void Dispose()
            {
            }

            public bool MoveNext()
            {
                if(this.index > 0)
                {
                    this.current = this.items[-- this.index];
                    return true;
                }

                this.current = default(T);
                
                return false;
            }

            public void Reset()
            {
                this.index   = 0;
                this.current = default(T);
            }

            /// <summary>
            /// Returning itself lets foreach run directly on ReverseIterator, which walks the items
            /// from last to first.
            /// </summary>
            public ReverseEnumerator GetEnumerator()
            {
                return this;
            }
        }
    }
}
