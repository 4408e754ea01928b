using System;
using System.Collections.Generic;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Diagnostics;
using Prinerio.Storefront.Connector.Settings;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// Gives the media content that each deletion record names; records whose media is not there
    /// are skipped.
    /// </summary>
    public abstract class MediaDeletionTransformer<TMediaDeletionDto, TEntry, TMedia> : ITransformer<TMediaDeletionDto, TMedia>
        where TMediaDeletionDto : IMediaDeletionDto
        where TEntry : CatalogContentBase
        where TMedia : MediaData, IMediaItem
    {
        protected MediaDeletionTransformer(IPipelineSettings pipelineSettings)
        {
        }

        public IEnumerable<TransformedItem<TMediaDeletionDto, TMedia>> Transform(ImportContext context, IEnumerable<TMediaDeletionDto> items, IRuntimeProfilingItem profilingItem)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The code of the entry that the record's media belongs to.
        /// </summary>
        protected abstract string ResolveParentCode(TMediaDeletionDto mediaDeletion);
    }
}
