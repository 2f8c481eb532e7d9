/*
 * Fixed-capacity ring buffer keeping the most recent items, indexed from oldest to newest. Once
 * full, each Add overwrites the oldest slot and advances start, so index 0 stays the oldest kept
 * item. Pop removes the newest item.
 */
using UnityEngine;

namespace LanleVan.Framework.Utility
{
    public class LRUList<T>
    {
        private int usedHistory;
        private int nextIndex;
        private int start;
        private int end;
        private T[] list;

        public LRUList(int maxLength)
        {
            this.list = new T[maxLength];
        }

        public int Length
        {
            get { return this.usedHistory; }
        }

        public void Clear()
        {
            this.usedHistory = 0;
            this.nextIndex = 0;
            this.start = 0;
            this.end = 0;
            // Replaces the array with a fresh one of the same capacity, dropping references to the
            // old items.
            this.list = new T[this.list.Length];
        }

        public void Add(T item)
        {
            if (this.usedHistory < this.list.Length)
            {
                this.usedHistory++;
            }

            this.list[this.nextIndex] = item;
            this.end = this.nextIndex;
            this.nextIndex = (this.nextIndex + 1) % this.list.Length;

            // With capacity 3, adding a, b, c, d makes d overwrite slot 0, so end is 0 and start
            // becomes 1; Get(0) is then b and Get(2) is d.
            if (this.usedHistory == this.list.Length)
            {
                this.start = (this.end + 1) % this.list.Length;
            }
        }

        public void Pop()
        {
            if (this.usedHistory > 0)
            {
                this.usedHistory--;
                // The removed slot becomes the next write position, so the following Add
                // overwrites it.
                this.nextIndex = this.end;
                this.end = (this.end - 1 + this.list.Length) % this.list.Length;
            }
        }

        public T Get(int i)
        {
            // Indexes wrap modulo the capacity and are not checked against Length.
            int index = (this.start + i) % this.list.Length;
            return this.list[index];
        }

        public void Set(int i, T value)
        {
            int index = (this.start + i) % this.list.Length;
            this.list[index] = value;
        }

        public T this[int key]
        {
            get { return this.Get(key); }
            set { this.Set(key, value); }
        }

        public bool IsEmpty()
        {
            return this.usedHistory == 0;
        }

        public T Last()
        {
            return this[this.usedHistory - 1];
        }

        public T First()
        {
            return this[0];
        }
    }
}
