using System;

namespace LanleVan.Framework.Utility {

	/// <summary>
	/// A circular Queue is a Queue with a fixed size that keeps returning elements
	/// even beyond of the last element by returning to the first element.
	/// 
	/// Circular Queues are useful in cases where you want to add random or cyclic
	/// aspects to your program.
	/// </summary>
	/// <typeparam name="T">Type which is stored in the CircularQueue.</typeparam>
	public class CircularQueue<T>
	{

		private int index;
		private T[] elements = null;
		
		/// <summary>
		/// Constructor with capacity.
		/// </summary>
		/// <param name="size">Initial capacity. Capacity cannot be increased during the lifetime.</param>
		public CircularQueue(int size)
		{
			elements = new T[size];
			for (var i = 0; i < size; i++) {
				elements[i] = default(T);
			}
		}
		
		/// <summary>
		/// Constructor with array intialization.
		/// </summary>
		/// <param name="list">The initial list copied into the circular queue. This is a T[].</param>
		public CircularQueue(T[] list)
		{
			if (list == null)
				throw new ArgumentNullException();
			if (0 == list.Length)
				throw new ArgumentException("The initialization list must not be zero-length.");
			elements = list;
			
		}

		/// <summary>
		/// Gets the number of elements stored in the CircularQueue.
		/// </summary>
		public int Count
		{
			get { return elements.Length; }
		}

		/// <summary>
		/// Get the nth element from the Beginning (!= head of Queue) without affecting the queue.
		/// </summary>
		/// <param name="index">Index to retrieve</param>
		public T Get(int index)
		{
			return elements[index];
		}

		/// <summary>
		/// Advance to the next element and retrieve it.
		/// </summary>
		/// <returns>The element.</returns>
		public T GetNextElement()
		{			
			index = (index+1) % (elements.Length);
			return elements[index];
		}

		/// <summary>
		/// Retrieves the head element without removing it from the Queue.
		/// </summary>
		/// <returns>The element.</returns>
		public T GetHeadElement()
		{
			return elements[index];
		}

	}
}
