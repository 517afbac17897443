using System;
using System.Collections;
using System.Collections.Generic;


namespace Caltavex.Backend.Server.Policy
{
	/// <summary>
	/// Maps an (id, type) pair to the policy ids linked to it. The cache is filled while writable
	/// and then frozen with SetReadOnly for shared reads.
	/// </summary>
	public class IdToPoliciesCache
	{
		#region Members

		private Hashtable _cache = new Hashtable();
		private bool _isReadOnly = false;

		#endregion Members

		#region Initializers

		public IdToPoliciesCache()
		{
		}

		#endregion Initializers

		#region IsPoliciesCache Methods

		/// <summary>
		/// Add a policy to a computer or user
		/// </summary>
		/// <param name="id">computer or user id</param>
		/// <param name="type">computer or user type</param>
		/// <param name="policy">policy id</param>
		/// <returns>A list of policies associated with the specified computer or user</returns>
		public IdToPoliciesCacheValue Add(uint id, uint type, uint policy)
		{
			if (this.IsReadOnly)
			{
				throw new NotSupportedException("You cannot add items to a read only cache");
			}

			// The key combines id and type, so a user and a computer with the same numeric id stay
			// separate.
			IdToPoliciesCacheKey ipKey = new IdToPoliciesCacheKey(id, type);

			// An absent key gives null, and then a new value is created. Otherwise policies are
			// added to the value already stored.
			IdToPoliciesCacheValue policies = _cache[ipKey] as IdToPoliciesCacheValue;
			if (policies == null)
			{
				policies = new IdToPoliciesCacheValue(policy);
			}
			else
			{
				policies.Add(policy);
			}

			// The write back only matters for new entries, because an existing value was already
			// changed in place.
			_cache[ipKey] = policies;
			return policies;
		}

		/// <summary>
		/// Add policies to a computer or user
		/// </summary>
		/// <param name="id">computer or user id</param>
		/// <param name="type">computer or user type</param>
		/// <param name="policies">list of policy ids</param>
		/// <returns>A list of policies associated with the specified computer or user</returns>
		public IdToPoliciesCacheValue Add(uint id, uint type, uint[] policies)
		{
			if (this.IsReadOnly)
			{
				throw new NotSupportedException("You cannot add items to a read only cache");
			}

			IdToPoliciesCacheKey ipKey = new IdToPoliciesCacheKey(id, type);

			IdToPoliciesCacheValue policiesList = _cache[ipKey] as IdToPoliciesCacheValue;
			if (policiesList == null)
			{
				policiesList = new IdToPoliciesCacheValue(policies);
			}
			else
			{
				policiesList.Add(policies);
			}

			_cache[ipKey] = policiesList;
			return policiesList;
		}

		/// <summary>
		/// Add policies to a computer or user
		/// </summary>
		/// <param name="id">computer or user id</param>
		/// <param name="type">computer or user type</param>
		/// <param name="policies">list of policy ids</param>
		/// <returns>A list of policies associated with the specified computer or user</returns>
		public IdToPoliciesCacheValue Add(uint id, uint type, List<uint> policies)
		{
			if (this.IsReadOnly)
			{
				throw new NotSupportedException("You cannot add items to a read only cache");
			}

			IdToPoliciesCacheKey ipKey = new IdToPoliciesCacheKey(id, type);

			IdToPoliciesCacheValue policiesList = _cache[ipKey] as IdToPoliciesCacheValue;
			if (policiesList == null)
			{
				policiesList = new IdToPoliciesCacheValue(policies);
			}
			else
			{
				policiesList.Add(policies);
			}

			_cache[ipKey] = policiesList;
			return policiesList;
		}

		#endregion IsPoliciesCache Methods

		#region Properties

		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
		}

		/// <summary>
		/// This is one-way and cannot be undone. After this point the Add methods throw, and the
		/// table is wrapped for thread-safe access.
		/// </summary>
		public void SetReadOnly()
		{
			if (_isReadOnly)
			{
				return;
			}

			_isReadOnly = true;
			_cache = Hashtable.Synchronized(_cache);
		}

		public IdToPoliciesCacheValue this[uint id, uint type]
		{
			get
			{
				IdToPoliciesCacheKey ipKey = new IdToPoliciesCacheKey(id, type);

				IdToPoliciesCacheValue pCache = _cache[ipKey] as IdToPoliciesCacheValue;
				// Values handed out by a read-only cache are made read-only too, so callers cannot
				// change the cached policies. This returns null when the key is missing.
				if (pCache != null && this.IsReadOnly)
				{
					pCache.SetReadOnly();
				}
				return pCache;
			}
		}

		public int Count
		{
			get
			{
				return _cache.Count;
			}
		}

		#endregion Properties
	}


	/// <summary>
	/// A set of uint ids that holds no duplicates and enumerates them in the order given by the
	/// supplied comparer.
	/// </summary>
	public class IdSet : IEnumerable
	{
		#region Members

		private SortedList _items;

		#endregion Members

		#region Initializers

		public IdSet(IComparer comparer)
		{
			// The comparer receives boxed uint keys, so it has to handle that type.
			_items = new SortedList(comparer);
		}

		#endregion Initializers

		#region Methods

		public void Add(uint newItem)
		{
			if (!this.Contains(newItem))
			{
				_items[newItem] = newItem;
			}
		}

		/// <summary>
		/// Adds a bunch of items to the set.
		/// This method ignores items already contained in the set.
		/// </summary>
		/// <param name="newItems">Items to add</param>
		public void AddRange(uint[] newItems)
		{
			// newItems must not be null.
			foreach (uint newItem in newItems)
			{
				this.Add(newItem);
			}
		}

		public bool Contains(uint item)
		{
			return _items.ContainsKey(item);
		}

		#endregion Methods

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return _items.Keys.GetEnumerator();
		}

		#endregion IEnumerable Members
	}

}
