/*
 * Media deletion for categories. The parent is identified by resolving the deletion's parent
 * record id through the category code resolver, and the base class does the rest.
 */
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Settings;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    public class CategoryMediaDeletionTransformer<TEntryMediaDto, TNode, TMedia> : MediaDeletionTransformer<TEntryMediaDto, TNode, TMedia>
        where TEntryMediaDto : IMediaDeletionDto
        where TNode : NodeContent
        where TMedia : MediaData, IMediaItem
    {
        private readonly ICategoryCodeResolver _categoryCodeResolver;

        public CategoryMediaDeletionTransformer(
            IPipelineSettings pipelineSettings,
            ICategoryCodeResolver categoryCodeResolver) : base(pipelineSettings)
        {
            _categoryCodeResolver = categoryCodeResolver;
        }

        /// <summary>
        /// Maps the parent record id to a category code, the same way category records are coded
        /// elsewhere.
        /// </summary>
        protected override string ResolveParentCode(TEntryMediaDto mediaDeletion)
        {
            return _categoryCodeResolver.ResolveCode(mediaDeletion.ParentRecordId);
        }
    }
}
