using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ProD
{
	//T is expected to implement IComparable<T>; the element that compares greatest stays on top.
	//For example, Heap<int> maxHeap;
	public class Heap<T> where T : System.IComparable<T>
	{
		/// <summary>
		/// Slot 0 holds a placeholder, so real elements live at indices 1..Count-1 and a node at i
		/// has children 2i and 2i+1.
		/// </summary>
		private IList<T> _elements;
		//construct our Heap. we set element[0] as a blank object, just for the convenience of calculation
		public Heap()
		{
			_elements = new List<T>();
			_elements.Add(default(T));
		}
		//whether the heap contains this element; the placeholder in slot 0 is not searched
		public bool Contains(T element)
		{
			return _elements.Skip(1).Contains(element);
		}
		//clear the entire heap
		public void Clear()
		{
			// Removal stops at index 1 so the placeholder in slot 0 is kept for later pushes.
			for (int i = _elements.Count - 1; i >= 1; i--)
				_elements.RemoveAt(i);
		}
		//push element into the heap
		public void Push(T item)
		{
			_elements.Add(item);
			int index = _elements.Count - 1;
			while (index > 1)
			{
				int parent = index / 2;
				// Ties also swap upward, so an equal element pushed later rises above the earlier
				// one.
				if (_elements[index].CompareTo(_elements[parent]) >= 0)
				{
					Swap(index, parent);
					index = parent;
				}
				else
					break;
			}
		}
		//pop the top element out of the heap
		public T Pop()
		{
            // Count 1 means only the placeholder remains, so the heap is empty.
            if (_elements.Count == 1)
                throw new System.IndexOutOfRangeException("there are no more elements in the heap.");

            T result = _elements[1];
			// The last element is moved to the root and then sifted down; with one real element it
			// is moved onto itself and then removed, leaving the heap empty.
			_elements[1] = _elements[_elements.Count - 1];
			_elements.RemoveAt(_elements.Count - 1);
			int index = 1;
			while (true)
			{
				int childIndex = index * 2, otherChildIndex = index * 2 + 1;
				if (otherChildIndex < _elements.Count)
				{
					// On a tie between the two children the right child is chosen.
					int target =  _elements[childIndex].CompareTo(_elements[otherChildIndex]) > 0 ? childIndex : otherChildIndex;
					if (_elements[index].CompareTo(_elements[target]) < 0)
					{
                        Swap(index, target);
						index = target;
					}
					else
						break;
				}
				else if (childIndex < _elements.Count)
				{
					if (_elements[index].CompareTo(_elements[childIndex]) < 0)
					{
						Swap(index, childIndex);
						index = childIndex;
					}
					else
						break;
				}
				else
					break;
			}
			return result;
		}

		//swap two elements' position
		private void Swap(int i1, int i2)
		{
			T temp = _elements[i1];
			_elements[i1] = _elements[i2];
			_elements[i2] = temp;
		}
	}
}
