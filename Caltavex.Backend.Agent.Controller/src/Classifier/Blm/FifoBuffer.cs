namespace Caltavex.Backend.Agent.Controller.Classifier.Blm
{
	/// <summary>
	/// A window of a fixed number of slots over a stream of items: adding an item drops the oldest
	/// one. Slot 0 holds the oldest item; slots not filled yet hold the default value.
	/// </summary>
	public class FifoBuffer<T>
	{
		private readonly T[] items_;
		private int first_;

		/// <summary>
		/// Creates a window of <paramref name="size"/> empty slots.
		/// </summary>
		public FifoBuffer(int size)
		{
			items_ = new T[size];
		}

		/// <summary>The number of slots.</summary>
		public int Size
		{
			get { return items_.Length; }
		}

		/// <summary>The number of slots (the window is always full, of items or defaults).</summary>
		public int Count
		{
			get { return items_.Length; }
		}

		/// <summary>The item in the slot; 0 is the oldest.</summary>
		public T this[int index]
		{
			get { return items_[(first_ + index) % items_.Length]; }
		}

		/// <summary>
		/// Adds the item as the newest, dropping the oldest.
		/// </summary>
		public void Add(T item)
		{
			items_[first_] = item;
			first_ = (first_ + 1) % items_.Length;
		}

		/// <summary>
		/// Empties every slot.
		/// </summary>
		public void Clear()
		{
			System.Array.Clear(items_, 0, items_.Length);
			first_ = 0;
		}
	}
}
