/*
 * Checks the ProD Heap<int> through its public calls. Pushed values come back from Pop greatest
 * first, and the second test walks an empty heap, Contains and Clear through one sequence.
 */
using System;
using ProD;
using Xunit;

namespace TorvaVia.Tests
{
    public class HeapTests
    {
        [Fact]
        public void PopsGreatestFirstWhateverThePushOrder()
        {
            Heap<int> heap = new Heap<int>();
            foreach (int value in new[] { 3, 9, 1, 7, 5, 9, 2 })
            {
                heap.Push(value);
            }

            int[] popped = new int[7];
            for (int i = 0; i < popped.Length; i++)
            {
                popped[i] = heap.Pop();
            }

            // The 9 pushed twice is popped twice, so equal values are kept as separate entries.
            Assert.Equal(new[] { 9, 9, 7, 5, 3, 2, 1 }, popped);
        }

        [Fact]
        public void PopOnEmptyThrows_ContainsOnlyWhatWasPushed_ClearLeavesItUsable()
        {
            Heap<int> heap = new Heap<int>();
            Assert.Throws<IndexOutOfRangeException>(() => heap.Pop());
            Assert.False(heap.Contains(0));

            heap.Push(4);
            heap.Push(8);
            Assert.True(heap.Contains(8));
            heap.Clear();
            // After Clear the heap acts as if new: Pop throws again, Contains forgets old values,
            // and later pushes still pop in order.
            Assert.Throws<IndexOutOfRangeException>(() => heap.Pop());
            Assert.False(heap.Contains(4));

            heap.Push(2);
            heap.Push(6);
            Assert.Equal(6, heap.Pop());
            Assert.Equal(2, heap.Pop());
        }
    }
}
