namespace VELRALIX
{
    /// <summary>
    /// Binary heap of a fixed capacity: RemoveFirst returns the item that compares lowest. Each item keeps its slot in
    /// HeapIndex, so Contains needs no search.
    /// </summary>
    public class VELRALIX_Heap<T> where T : IHeapItem<T>
    {
        T[] items;
        int count;

        public VELRALIX_Heap(int maxHeapSize)
        {
            items = new T[maxHeapSize];
        }

        public int Count
        {
            get { return count; }
        }

        public void Add(T item)
        {
            item.HeapIndex = count;
            items[count] = item;
            count++;
            SortUp(item);
        }

        public T RemoveFirst()
        {
            T first = items[0];
            count--;
            items[0] = items[count];
            items[0].HeapIndex = 0;
            SortDown(items[0]);
            return first;
        }

        // An index left over from another heap or a removed item points at a different item or past the end.
        public bool Contains(T item)
        {
            return item.HeapIndex < count && Equals(items[item.HeapIndex], item);
        }

        public void SortUp(T item)
        {
            while (item.HeapIndex > 0)
            {
                T parent = items[(item.HeapIndex - 1) / 2];
                if (item.CompareTo(parent) >= 0)
                    return;
                Swap(item, parent);
            }
        }

        void SortDown(T item)
        {
            while (true)
            {
                int left = item.HeapIndex * 2 + 1;
                int right = left + 1;
                if (left >= count)
                    return;
                int child = right < count && items[right].CompareTo(items[left]) < 0 ? right : left;
                if (items[child].CompareTo(item) >= 0)
                    return;
                Swap(item, items[child]);
            }
        }

        void Swap(T a, T b)
        {
            items[a.HeapIndex] = b;
            items[b.HeapIndex] = a;
            int index = a.HeapIndex;
            a.HeapIndex = b.HeapIndex;
            b.HeapIndex = index;
        }
    }
}
