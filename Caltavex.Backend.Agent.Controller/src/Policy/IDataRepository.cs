/*
 * Stores, reads and deletes string data by key, with force and validate flags.
 */
using System;
using Caltavex.Utils;

namespace Caltavex.Backend.Agent.Controller.Policy
{
	public interface IDataRepository : IDisposable
	{
		void StoreData(string key, string data, bool force);
		string GetData(string key, bool validate);
		void DeleteData(string key);
	}
}
