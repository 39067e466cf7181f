using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
	/// <summary>
	/// This lazily caches the creator's result for each key. Reads take no lock, and writes replace
	/// the whole dictionary under _lock.
	/// </summary>
	internal class ThreadSafeStore<TKey, TValue>
	{
		private Dictionary<TKey, TValue> _store;
		private readonly Func<TKey, TValue> _creator;
		private readonly object _lock = new object();

		public ThreadSafeStore(Func<TKey, TValue> creator)
		{
			if (creator == null)
			{
				throw new ArgumentNullException("creator");
			}
			_creator = creator;
		}

		public TValue Get(TKey key)
		{
			if (_store == null)
			{
				return AddValue(key);
			}

			TValue value;
			if (!_store.TryGetValue(key, out value))
			{
				return AddValue(key);
			}
			return value;
		}

		private TValue AddValue(TKey key)
		{
			// The creator runs outside the lock, so two threads may each create a value for the
			// same key. Only the first value stored is kept and returned to both.
			TValue value = _creator(key);

			lock (_lock)
			{
				if (_store == null)
				{
					// Filled before it is published, as the copy below is
					Dictionary<TKey, TValue> store = new Dictionary<TKey, TValue>();
					store[key] = value;
					_store = store;
				}
				else
				{
					// Another thread may have added the value meanwhile
					TValue existing;
					if (_store.TryGetValue(key, out existing))
					{
						return existing;
					}

					// Copy on write so readers without the lock never see a changing dictionary
					Dictionary<TKey, TValue> newStore = new Dictionary<TKey, TValue>(_store);
					newStore[key] = value;
					_store = newStore;
				}

				return value;
			}
		}
	}
}
