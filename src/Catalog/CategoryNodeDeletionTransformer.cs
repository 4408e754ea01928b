/*
 * Turns category deletion DTOs into content references with TransformItem. Each DTO is handled in
 * its own monitored step, and items for which TransformItem returns null are left out. Both
 * dependencies are required and are checked when the object is constructed.
 */
using System;
using System.Collections.Generic;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Diagnostics;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    public partial class CategoryNodeDeletionTransformer<TCategoryNodeDeletionDto, TCategory> : ITransformer<TCategoryNodeDeletionDto, ContentReference>
        where TCategoryNodeDeletionDto : ICategoryNodeDeletionDto
        where TCategory : NodeContent
    {
        private readonly ICategoryCodeResolver _categoryCodeResolver;
        private readonly IExistingCategoryLookup<TCategory> _existingContentLookup;

        public CategoryNodeDeletionTransformer(
            ICategoryCodeResolver categoryCodeResolver,
            IExistingCategoryLookup<TCategory> existingContentLookup)
        {
            // Null dependencies fail at construction, not later during a transform.
            _categoryCodeResolver = categoryCodeResolver ?? throw new ArgumentNullException(nameof(categoryCodeResolver));
            _existingContentLookup = existingContentLookup ?? throw new ArgumentNullException(nameof(existingContentLookup));
        }

        /// <summary>
        /// Because this is an iterator, a null items argument throws only on the first enumeration.
        /// Each DTO is transformed as the caller pulls it.
        /// </summary>
        public IEnumerable<TransformedItem<TCategoryNodeDeletionDto, ContentReference>> Transform(ImportContext context, IEnumerable<TCategoryNodeDeletionDto> items, IRuntimeProfilingItem profilingItem)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            foreach (var categoryNodeDeletionDto in items)
            {
                var transformedItem = profilingItem.MonitorStep(() => TransformItem(context, categoryNodeDeletionDto));
                // When TransformItem returns null, the DTO produces no reference and is skipped.
                if (transformedItem == null) continue;
                yield return transformedItem;
            }
        }
    }
}
