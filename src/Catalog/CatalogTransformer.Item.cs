using System.Collections.Generic;
using EPiServer.Core;
using Prinerio.Storefront.Connector.Common.Catalog;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    public partial class CatalogTransformer<TStoreDto, TCatalogContent>
    {
        /// <summary>
        /// The catalog is named by the store's resolved code: an existing one is edited as a
        /// writable clone, else a new one is made under the root.
        /// </summary>
        private TransformedItem<TStoreDto, TCatalogContent> TransformItem(IDictionary<string, TCatalogContent> nodes, TStoreDto store, ContentReference rootLink)
        {
            var code = _catalogCodeResolver.ResolveCode(store.RecordId);

            TCatalogContent catalog;
            if (nodes.TryGetValue(code, out var existingCatalog))
            {
                catalog = (TCatalogContent)existingCatalog.CreateWritableClone();
            }
            else
            {
                catalog = _contentRepository.GetDefault<TCatalogContent>(rootLink, _languageSelector.Language);
                catalog.Name = code;
            }

            return new TransformedItem<TStoreDto, TCatalogContent>(store, catalog);
        }
    }
}
