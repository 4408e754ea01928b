/*
 * Loads the category nodes of the current store's catalog. LoadAll finds the catalog among the
 * catalog root's children whose name equals the code resolved from the store id. It throws
 * CatalogNotFoundException if there is none; otherwise it passes the catalog's link, the caller's
 * language selector and the sort order to the inherited GetChildren.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using Mediachase.Commerce.Catalog;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Settings;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    public class CategoryLoader<T> : BaseContentLoader<T>, ICategoryLoader<T>
        where T : NodeContent
    {
        private readonly IContentLoader _contentLoader;
        private readonly ReferenceConverter _referenceConverter;
        private readonly IChannelConfiguration _channelConfiguration;
        private readonly ICatalogCodeResolver _catalogCodeResolver;

        public CategoryLoader(IChannelConfiguration channelConfiguration, ICatalogCodeResolver catalogCodeResolver)
        {
            _contentLoader = ServiceLocator.Current.GetInstance<IContentLoader>();
            _referenceConverter = ServiceLocator.Current.GetInstance<ReferenceConverter>();

            _channelConfiguration = channelConfiguration;
            _catalogCodeResolver = catalogCodeResolver;
        }

        public IEnumerable<T> LoadAll(ILanguageSelector languageSelector, SortOrder sortOrder)
        {
            var rootLink = _referenceConverter.GetRootLink();

            // The name comparison is ordinal and case-sensitive, and the first matching catalog is
            // used.
            var catalog = _contentLoader.GetChildren<CatalogContent>(rootLink, languageSelector.Language).FirstOrDefault(x => x.Name.Equals(_catalogCodeResolver.ResolveCode(_channelConfiguration.StoreId)));
            if (catalog == null)
            {
                // The message names the store id, not the resolved catalog code that was searched
                // for.
                throw new CatalogNotFoundException($"Catalog with code \"{_channelConfiguration.StoreId}\" expected, but not found");
            }

            return GetChildren(catalog.ContentLink, languageSelector, sortOrder);
        }
    }
}
