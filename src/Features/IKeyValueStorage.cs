/*
 * Declares a string key-value store with single reads, bulk reads, writes and clearing.
 */
using System.Collections.Generic;

namespace Prinerio.Storefront.Connector.Opti.Features
{
	public interface IKeyValueStorage
	{
		string Get(string name);
		Dictionary<string, string> GetAll();
		void Set(string name, string value);
		void ClearAllKeys();
	}
}
