using System;
using System.Collections.Generic;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Diagnostics;
using Prinerio.Storefront.Connector.Settings;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// Turns each media record of an entry (the record paired with its entry) into media content
    /// in the folder that mirrors the entry's category.
    /// </summary>
    public abstract class MediaTransformer<TEntryMediaDto, TEntry, TMedia> : ITransformer<TransformedItem<TEntryMediaDto, TEntry>, TMedia>
        where TEntryMediaDto : IEntryMediaDto
        where TEntry : CatalogContentBase
        where TMedia : MediaData, IMediaItem
    {
        protected MediaTransformer(IContentIdentifierHasher contentIdentifierHasher, IMediaStorage mediaStorage, IMediaHierarchyService mediaHierarchyService,
            IPipelineSettings pipelineSettings, IEnumerable<IMediaDownloader> mediaDownloaders)
        {
        }

        public IEnumerable<TransformedItem<TransformedItem<TEntryMediaDto, TEntry>, TMedia>> Transform(ImportContext context, IEnumerable<TransformedItem<TEntryMediaDto, TEntry>> items, IRuntimeProfilingItem profilingItem)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The entry's code, which together with the address gives the media its identity.
        /// </summary>
        protected abstract string ResolveCode(TEntry entry);

        /// <summary>
        /// The category whose folder holds the media; for an entry, its parent category.
        /// </summary>
        protected virtual ContentReference GetCategoryReference(TEntry entry)
        {
            return entry.ParentLink;
        }
    }
}
