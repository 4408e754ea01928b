/*
 * Writes category media through the base media writer. The only category-specific part is that
 * each category's own content link is where its media belong.
 */
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Logging;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    public class CategoryMediaWriter<TEntryMediaDto, TCategory, TMedia> : MediaWriter<TEntryMediaDto, TCategory, TMedia>
        where TEntryMediaDto : IEntryMediaDto
        where TCategory : NodeContent
        where TMedia : MediaData
    {
        public CategoryMediaWriter(
            IMediaStorage mediaStorage,
            IMediaHierarchyService mediaHierarchyService,
            IStorefrontLoggerFactory storefrontLoggerFactory,
            ILogMessageBuilder logMessageBuilder) : base(mediaStorage, mediaHierarchyService, storefrontLoggerFactory, logMessageBuilder)
        {
        }

        /// <summary>
        /// The node's own content link serves as the category reference the base writer uses.
        /// </summary>
        protected override ContentReference GetCategoryReference(TCategory entry)
        {
            return entry.ContentLink;
        }
    }
}
