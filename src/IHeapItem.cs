/*
 * Contract for items that compare to each other and keep a settable heap index.
 */
using System;

public interface IHeapItem<T> : IComparable<T>
{
    int HeapIndex { get; set; }
}
