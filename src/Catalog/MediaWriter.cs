using System;
using System.Collections.Generic;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Diagnostics;
using Prinerio.Storefront.Connector.Logging;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// Saves and publishes media content in the folder that mirrors its entry's category.
    /// </summary>
    public abstract class MediaWriter<TEntryMediaDto, TEntry, TMedia> : IWriter<TransformedItem<TEntryMediaDto, TEntry>, TMedia>
        where TEntryMediaDto : IEntryMediaDto
        where TEntry : CatalogContentBase
        where TMedia : MediaData
    {
        protected MediaWriter(IMediaStorage mediaStorage, IMediaHierarchyService mediaHierarchyService, IStorefrontLoggerFactory storefrontLoggerFactory, ILogMessageBuilder logMessageBuilder)
        {
        }

        public IEnumerable<TransformedItem<TransformedItem<TEntryMediaDto, TEntry>, TMedia>> Write(ImportContext context, IEnumerable<TransformedItem<TransformedItem<TEntryMediaDto, TEntry>, TMedia>> transformedItems, IRuntimeProfilingItem profilingItem)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The category whose folder holds the media.
        /// </summary>
        protected abstract ContentReference GetCategoryReference(TEntry entry);
    }
}
