/*
 * Adapts the generic media transformer to category nodes. Media are attached to the node's own
 * content link and keyed by the node's Code. Hashing, storage, hierarchy, settings and downloaders
 * are passed unchanged to the base class.
 */
using System.Collections.Generic;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Settings;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    public class CategoryMediaTransformer<TEntryMediaDto, TCategory, TMedia> : MediaTransformer<TEntryMediaDto, TCategory, TMedia>
        where TEntryMediaDto : IEntryMediaDto
        where TCategory : NodeContent
        where TMedia : MediaData, IMediaItem
    {
        private readonly ICategoryCodeResolver _categoryCodeResolver;

        public CategoryMediaTransformer(
            ICategoryCodeResolver categoryCodeResolver,
            IContentIdentifierHasher contentIdentifierHasher,
            IMediaStorage mediaStorage,
            IMediaHierarchyService mediaHierarchyService,
            IPipelineSettings pipelineSettings,
            IEnumerable<IMediaDownloader> mediaDownloaders) : base(contentIdentifierHasher, mediaStorage, mediaHierarchyService, pipelineSettings, mediaDownloaders)
        {
            _categoryCodeResolver = categoryCodeResolver;
        }

        /// <summary>
        /// A category acts as its own media parent, so its content link is returned directly.
        /// </summary>
        protected override ContentReference GetCategoryReference(TCategory entry)
        {
            return entry.ContentLink;
        }

        /// <summary>
        /// Uses the code already stored on the node instead of resolving it again from a record id.
        /// </summary>
        protected override string ResolveCode(TCategory entry)
        {
            return entry.Code;
        }
    }
}
