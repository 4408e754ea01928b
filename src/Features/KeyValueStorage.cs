/*
 * Stores string key/value pairs as StorefrontKeyStorage records in an Optimizely dynamic data
 * store, which the constructor creates once per instance. Lookups scan the store for the first
 * record whose Key matches. Set reuses that record, so an existing key is updated rather than
 * added a second time.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer.Data.Dynamic;

namespace Prinerio.Storefront.Connector.Opti.Features
{
    public class KeyValueStorage : IKeyValueStorage
    {
        private readonly DynamicDataStore _dynamicDataStore;

        public KeyValueStorage(DynamicDataStoreFactory dynamicDataStoreFactory)
        {
            _dynamicDataStore = dynamicDataStoreFactory.CreateStore(typeof(StorefrontKeyStorage));
        }

        private StorefrontKeyStorage GetStorage(string key)
        {
            return _dynamicDataStore.Items<StorefrontKeyStorage>().FirstOrDefault(x => x.Key == key);
        }

        public string Get(string key)
        {
            return GetStorage(key)?.Value;
        }

        public Dictionary<string, string> GetAll()
        {
            // ToDictionary throws if two records share a Key, so this depends on Set keeping keys
            // unique.
            return _dynamicDataStore.Items<StorefrontKeyStorage>()
                .ToDictionary(storefrontKeyStorage => storefrontKeyStorage.Key, storefrontKeyStorage => storefrontKeyStorage.Value);
        }

        public void Set(string key, string value)
        {
            var existingStorage = GetStorage(key);
            // A record is created only when no key matches; otherwise the matched record's Value
            // is overwritten and saved back.
            if (existingStorage == null)
            {
                existingStorage = new StorefrontKeyStorage {Key = key};
            }

            existingStorage.Value = value;
            _dynamicDataStore.Save(existingStorage);
        }

        public void ClearAllKeys()
        {
            _dynamicDataStore.DeleteAll();
        }
    }

}
