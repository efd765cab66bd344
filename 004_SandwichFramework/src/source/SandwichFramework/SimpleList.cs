namespace LorlaZa.SandwichFramework {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Simple wrapper for a collection, allowing fixed allocation of memory
    /// and a custom iterator to avoid allocation of iterators.
    /// </summary>
    public sealed class SimpleList<T> : IEnumerable<T> {
        private readonly EqualityComparer<T> equalityComparer;
        private readonly T[] list;
        private int count;

        /// <summary>
        /// Capacity is fixed at maxItems. An Add past it throws IndexOutOfRangeException from the
        /// array.
        /// </summary>
        public SimpleList (int maxItems) {
            this.list = new T[maxItems];
            this.count = 0;
            // Remove matches through Equals; for reference types without an override that means
            // the same instance.
            this.equalityComparer = EqualityComparer<T>.Default;
        }

        /// <summary>
        /// Gets the current number of items in the collection.
        /// </summary>
        public int Count {
            get { return this.count; }
        }

        /// <summary>
        /// Gets a value indicating whether the collection is empty.
        /// </summary>
        public bool IsEmpty {
            get { return this.count == 0; }
        }

        /// <summary>
        /// Gets a reverser enumerator.
        /// </summary>
        /// <remarks>
        /// Provided such that copies of the enumerator don't need to be created,
        /// you can use the naked loop control structure, which is generated as a try/finally.
        /// </remarks>
        public SimpleList<T>.ReverseEnumerator ReverseIterator {
            // Captures the count now; the backing array is shared, not copied.
            get { return new SimpleList<T>.ReverseEnumerator (this.list, this.count); }
        }

        /// <summary>
        /// Gets the item at the specified offset.
        /// </summary>
        public T this [int index] {
            get { return this.list [index]; }
        }

        /// <summary>
        /// Adds the specified item to the collection.
        /// </summary>
        public void Add (T item) {
            this.list [this.count++] = item;
        }

        /// <summary>
        /// Clears the collection.
        /// </summary>
        public void Clear() {
            // Only the count resets; old references remain in the array.
            this.count = 0;
        }

        /// <summary>
        /// Combines two lists together.
        /// 
        /// This assumes that a maxItems values is high enough to
        /// hold both collections.
        /// </summary>
        public void Combine (SimpleList<T> firstList, SimpleList<T> secondList) {
            // Example: first holds 2 and second holds 3, giving count 5 with second's items at
            // indices 2 to 4.
            Array.Copy (firstList.list, 0, this.list, 0, firstList.count);
            Array.Copy (secondList.list, 0, this.list, firstList.count, secondList.count);
            this.count = firstList.count + secondList.count;
        }

        /// <summary>
        /// Copies the collection to the specified target.
        /// </summary>
        public void CopyTo (SimpleList<Screen> target) {
            // Copies the whole backing array, so the target's capacity must be at least this
            // list's. The count then hides the stale tail.
            this.list.CopyTo (target.list, 0);
            target.count = this.count;
        }

        /// <summary>
        /// Gets an enumerator.
        /// </summary>
        /// <remarks>
        /// Provided such that copies of the enumerator don't need to be created,
        /// you can use the naked loop control structure, which is generated as a try/finally.
        /// </remarks>
        public SimpleList<T>.Enumerator GetEnumerator() {
            // Returning the struct lets foreach bind to this method without boxing; the interface
            // versions below box it.
            return new SimpleList<T>.Enumerator (this.list, this.count);
        }

        /// <summary>
        /// Removes the specified item from the collection.
        /// </summary>
        public void Remove (T item) {
            // Removes the first match only and shifts the tail down to keep order. [A,B,C,D] minus
            // B copies 2 items from index 2 to 1, giving [A,C,D] with count 3. No match leaves the
            // list unchanged.
            for (int i = 0, l = this.count; i < l; ++i) {
                if (this.equalityComparer.Equals (this.list [i], item)) {
                    int newIndex = i + 1;
                    int remaining = this.count - newIndex;
                    if (remaining > 0) {
                        Array.Copy (this.list, newIndex, this.list, i, remaining);
                    }                    
                    this.count--;
                    return;
                }
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator() {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Simple enumerator that avoids allocation.
        /// </summary>
        public struct Enumerator : IEnumerator<T> {
            private readonly int count;
            private readonly T[] items;
            private T current;
            private int index;

            internal Enumerator (T[] items, int count) {
                this.items = items;
                this.count = count;
                this.index = 0;
                this.current = default (T);
            }

            /// <summary>
            /// Gets the current item.
            /// </summary>
            public T Current {
                get { return this.current; }
            }

            object System.Collections.IEnumerator.Current {
                get { return this.Current; }
            }

            /// <summary>
            /// Disposes the enumerator.
            /// </summary>
            public void Dispose() {
            }

            /// <summary>
            /// Moves onto the next item.
            /// </summary>
            public bool MoveNext() {
                if (this.index < this.count) {
                    this.current = this.items[this.index++];
                    return true;
                }
                // Past the end, Current reads as default(T).
                this.current = default (T);
                return false;
            }

            /// <summary>
            /// Resets the enumerator.
            /// </summary>
            public void Reset() {
                this.index = 0;
                this.current = default (T);
            }
        }

        /// <summary>
        /// Simply reverse enumerator that avoids allocation.
        /// </summary>
        public struct ReverseEnumerator : IEnumerable<T>, IEnumerator<T> {
            private readonly T[] items;
            private T current;
            private int index;

            internal ReverseEnumerator (T[] items, int count) {
                this.items = items;
                // MoveNext pre-decrements, so items are visited from count - 1 down to 0.
                this.index = count;
                this.current = default (T);
            }

            /// <summary>
            /// Gets the current item.
            /// </summary>
            public T Current {
                get { return this.current; }
            }

            object System.Collections.IEnumerator.Current {
                get { return this.Current; }
            }

            /// <summary>
            /// Disposes the enumerator.
            /// </summary>
            public void Dispose() {
            }

            /// <summary>
            /// Returns this enumerator.
            /// </summary>
            public SimpleList<T>.ReverseEnumerator GetEnumerator() {
                // Returns a struct copy, so foreach can run on the property directly; only that
                // copy advances.
                return this;
            }

            /// <summary>
            /// Moves onto the next item.
            /// </summary>
            public bool MoveNext() {
                if (this.index > 0) {
                    this.current = this.items [--this.index];
                    return true;
                }
                else {
                    this.current = default (T);
                    return false;
                }
            }

            /// <summary>
            /// Resets the enumerator.
            /// </summary>
            public void Reset() {
                this.index = 0;
                this.current = default (T);
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return this.GetEnumerator();
            }

            System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator() {
                return this.GetEnumerator();
            }
        }
    }
}
