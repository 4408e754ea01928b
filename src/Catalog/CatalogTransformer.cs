/*
 * Turns store DTOs into catalog content. It first loads, in the default language, the catalogs
 * that sit directly under the catalog root, and then passes that name-keyed lookup, each store and
 * the root link to TransformItem. The root link and the lookup are built eagerly on each call. The
 * per-store transforms are deferred and profiled one by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using Mediachase.Commerce.Catalog;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Diagnostics;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    public partial class CatalogTransformer<TStoreDto, TCatalogContent> : ITransformer<TStoreDto, TCatalogContent>
        where TStoreDto : IStoreDto
        where TCatalogContent : CatalogContent
    {
        private readonly ReferenceConverter _referenceConverter;
        private readonly IContentRepository _contentRepository;
        private readonly ILanguageInformation _languageInformation;
        private readonly LanguageSelectorFactory _languageSelectorFactory;
        /// <summary>
        /// This field is not readonly because every Transform call replaces it. The lazy sequence
        /// from that call uses whichever selector is current when it is enumerated.
        /// </summary>
        private ILanguageSelector _languageSelector;
        private readonly ICatalogCodeResolver _catalogCodeResolver;

        /// <summary>
        /// The content services come from the service locator. Only the language and catalog-code
        /// dependencies are injected.
        /// </summary>
        public CatalogTransformer(ILanguageInformation languageInformation, ICatalogCodeResolver catalogCodeResolver)
        {
            _referenceConverter = ServiceLocator.Current.GetInstance<ReferenceConverter>();
            _contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();
            _languageSelectorFactory = ServiceLocator.Current.GetInstance<LanguageSelectorFactory>();
            _languageInformation = languageInformation;
            _catalogCodeResolver = catalogCodeResolver;
        }

        public IEnumerable<TransformedItem<TStoreDto, TCatalogContent>> Transform(ImportContext context, IEnumerable<TStoreDto> items, IRuntimeProfilingItem profilingItem)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            var rootLink = profilingItem.Monitor(() =>
                {
                    _languageSelector = _languageSelectorFactory.Create(_languageInformation.DefaultLanguage);
                    return _referenceConverter.GetRootLink();
                });

            // Existing catalogs are keyed by name, ignoring case. ToDictionary throws if two names
            // differ only by case. The lookup is loaded once per call, before any item is
            // transformed.
            var nodes = profilingItem.Monitor(() => _contentRepository
                .GetChildren<TCatalogContent>(rootLink, _languageSelector.Language)
                .ToDictionary(x => x.Name, StringComparer.OrdinalIgnoreCase));

            // Returns a deferred query, so each TransformItem call runs in its own monitored step
            // when the result is enumerated.
            return items.Select(store => profilingItem.MonitorStep(() => TransformItem(nodes, store, rootLink)));
        }
    }
}
