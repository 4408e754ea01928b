/*
 * Maps a category deletion record to the content link of the node it names. The record id is
 * resolved to a category code, and the node with that code is looked up in the context's language.
 * A record with no such node yields null instead of an item.
 */
using EPiServer.Core;
using Prinerio.Storefront.Connector.Common.Catalog;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    public partial class CategoryNodeDeletionTransformer<TCategoryNodeDeletionDto, TCategory>
    {
        /// <summary>
        /// Null when no node has the record's code in the context's language.
        /// </summary>
        private TransformedItem<TCategoryNodeDeletionDto, ContentReference> TransformItem(ImportContext context, TCategoryNodeDeletionDto dto)
        {
            var code = _categoryCodeResolver.ResolveCode(dto.RecordId);
            var existing = _existingContentLookup.GetExistingOrNull(context.Language, code);

            return existing == null ? null : new TransformedItem<TCategoryNodeDeletionDto, ContentReference>(dto, existing.ContentLink);
        }
    }
}
