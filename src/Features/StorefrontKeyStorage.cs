/*
 * One row of the dynamic data store behind KeyValueStorage, holding a single key and its value.
 */
using EPiServer.Data;
using EPiServer.Data.Dynamic;

namespace Prinerio.Storefront.Connector.Opti.Features
{
    public class StorefrontKeyStorage : IDynamicData
    {
        public Identity Id { get ; set ; }

        public string Key { get; set; }
        public string Value { get; set; }
    }
}
