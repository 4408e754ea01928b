/*
 * Turns category node records into categories to save, lazily and one per record. The base class
 * is initialized once for the context's language, and then each record is converted in its own
 * profiled step.
 */
using System;
using System.Collections.Generic;
using EPiServer.Commerce.Catalog.ContentTypes;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Diagnostics;
using Prinerio.Storefront.Connector.Settings;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// Transforms category node records into nodes of the store's catalog, in the context's
    /// language.
    /// </summary>
    public class CategoryTransformer<TCategoryNodeDto, TCategory> : CategoryBaseTransformer<TCategoryNodeDto, TCategory>, ITransformer<TCategoryNodeDto, CategoryToSave<TCategory>>
        where TCategoryNodeDto : ICategoryNodeDto
        where TCategory : NodeContent, new()
    {
        public CategoryTransformer(
            ICategoryCodeResolver categoryCodeResolver,
            IChannelConfiguration channelConfiguration,
            ICatalogCodeResolver catalogCodeResolver,
            ILanguageInformation languageInformation,
            IExistingCategoryLookup<TCategory> existingContentLookup)
            : base(categoryCodeResolver, channelConfiguration, catalogCodeResolver, languageInformation, existingContentLookup)
        {
        }

        /// <summary>
        /// This is an iterator, so nothing here runs until the result is first enumerated, the null
        /// check included. Each record is transformed only when the consumer pulls it, and
        /// enumerating twice initializes and transforms everything again.
        /// </summary>
        public IEnumerable<TransformedItem<TCategoryNodeDto, CategoryToSave<TCategory>>> Transform(ImportContext context, IEnumerable<TCategoryNodeDto> items, IRuntimeProfilingItem profilingItem)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            profilingItem.Monitor(() =>
            {
                // The profiling item times this without counting it as a step.
                Initialize(context.Language);
                return true;
            });

            foreach (var item in items)
            {
                // With ProfilingItem, a failing record is counted, recorded and rethrown, which
                // ends the enumeration at that record.
                yield return profilingItem.MonitorStep(() => new TransformedItem<TCategoryNodeDto, CategoryToSave<TCategory>>(item, TransformCategory(context.Language, item)));
            }
        }
    }
}
