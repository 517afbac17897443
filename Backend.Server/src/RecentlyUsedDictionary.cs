using System.Collections;
using System.Collections.Specialized;

namespace Caltavex
{
	/// <summary>
	/// A dictionary of at most a given number of entries. Reading or writing an entry makes it the
	/// most recently used one; adding an entry past the limit drops the least recently used one.
	/// Keys and Values are copies, so an entry may be read while they are enumerated.
	/// </summary>
	public class RecentlyUsedDictionary
	{
		private readonly int capacity_;
		private readonly OrderedDictionary entries_ = new OrderedDictionary();

		/// <param name="capacity">the most entries the dictionary keeps</param>
		public RecentlyUsedDictionary(int capacity)
		{
			capacity_ = capacity;
		}

		/// <summary>
		/// The value of the key (null when there is none); setting it adds or replaces the entry.
		/// </summary>
		public object this[object key]
		{
			get
			{
				object value = entries_[key];
				if (value != null)
				{
					entries_.Remove(key);
					entries_.Add(key, value);
				}
				return value;
			}
			set
			{
				entries_.Remove(key);
				entries_.Add(key, value);
				while (entries_.Count > capacity_)
				{
					entries_.RemoveAt(0);
				}
			}
		}

		/// <summary>Whether the key has an entry.</summary>
		public bool Contains(object key)
		{
			return entries_.Contains(key);
		}

		/// <summary>Removes the entry of the key, if any.</summary>
		public void Remove(object key)
		{
			entries_.Remove(key);
		}

		/// <summary>The number of entries.</summary>
		public int Count
		{
			get { return entries_.Count; }
		}

		/// <summary>The keys, least recently used first.</summary>
		public ICollection Keys
		{
			get { return new ArrayList(entries_.Keys); }
		}

		/// <summary>The values, least recently used first.</summary>
		public ICollection Values
		{
			get { return new ArrayList(entries_.Values); }
		}
	}
}
