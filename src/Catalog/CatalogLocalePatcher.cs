/*
 * Prepares each transformed catalog for saving. It sets a fixed currency and weight base, takes
 * the default language from language information, and makes the catalog's language list match the
 * configured languages. Items are patched lazily, one profiled step per item, as the caller
 * enumerates the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.ServiceLocation;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Diagnostics;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    public class CatalogLocalePatcher<TStoreDto, TCatalogContent> : IPatcher<TStoreDto, TCatalogContent>
        where TStoreDto : IStoreDto
        where TCatalogContent : CatalogContent
    {
        private readonly ILanguageInformation _languageInformation;

        public CatalogLocalePatcher(ILanguageInformation languageInformation)
        {
            _languageInformation = languageInformation;
        }

        public IEnumerable<TransformedItem<TStoreDto, TCatalogContent>> Patch(ImportContext context, IEnumerable<TransformedItem<TStoreDto, TCatalogContent>> transformedItems, IRuntimeProfilingItem profilingItem)
        {
            foreach (var transformedItem in transformedItems)
            {
                // Nothing is patched until the returned sequence is enumerated. Each item's
                // changes run inside its own monitored step.
                yield return profilingItem.MonitorStep(() =>
                {
                    // Currency and weight base are constants here. Only the default language and
                    // the language list depend on the injected language information.
                    transformedItem.Target.DefaultCurrency = "SEK";
                    transformedItem.Target.DefaultLanguage = _languageInformation.DefaultLanguage;
                    transformedItem.Target.WeightBase = "kgs";
                    
                    SetLanguages(transformedItem.Target, _languageInformation.Languages);

                    return transformedItem;
                });
            }
        }

        private static void SetLanguages(TCatalogContent catalog, IReadOnlyCollection<string> languages)
        {
            var supportedLanguages = languages.ToHashSet(StringComparer.OrdinalIgnoreCase);

            var existingLanguages = catalog.CatalogLanguages.ToHashSet(StringComparer.OrdinalIgnoreCase);
            // This deferred query reads existingLanguages, a snapshot taken before any removal. So
            // what gets added depends only on the catalog's starting list.
            var languagesToAdd = languages.Where(l => !existingLanguages.Contains(l));

            // Iterates backwards so that RemoveAt does not shift the indexes still to be visited.
            // Example: existing [en, de, fr] with configured [EN, sv] removes de and fr, keeps en
            // with its own casing, then appends sv, giving [en, sv].
            for (var index = catalog.CatalogLanguages.Count - 1; index >= 0; index--)
            {
                var existingLanguage = catalog.CatalogLanguages[index];
                if (supportedLanguages.Contains(existingLanguage))
                {
                    continue;
                }
                catalog.CatalogLanguages.RemoveAt(index);
            }

            foreach (var languageToAdd in languagesToAdd)
            {
                catalog.CatalogLanguages.Add(languageToAdd);
            }
        }
    }
}
