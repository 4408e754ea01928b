using System;
using System.Collections.Generic;
using System.Globalization;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common;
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
        private readonly IContentIdentifierHasher _contentIdentifierHasher;
        private readonly IMediaStorage _mediaStorage;
        private readonly IPipelineSettings _pipelineSettings;

        protected MediaDeletionTransformer(IPipelineSettings pipelineSettings)
        {
            _contentIdentifierHasher = ServiceLocator.Current.GetInstance<IContentIdentifierHasher>();
            _mediaStorage = ServiceLocator.Current.GetInstance<IMediaStorage>();

            _pipelineSettings = pipelineSettings;
        }

        /// <summary>
        /// The media's identity is the hash of the parent code and the address, as the media
        /// transformers give it.
        /// </summary>
        public IEnumerable<TransformedItem<TMediaDeletionDto, TMedia>> Transform(ImportContext context, IEnumerable<TMediaDeletionDto> items, IRuntimeProfilingItem profilingItem)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            var language = CultureInfo.GetCultureInfo(_pipelineSettings.DefaultLanguage);
            foreach (var mediaDeletion in items)
            {
                var media = profilingItem.MonitorStep(() => _mediaStorage.GetExistingOrNull<TMedia>(_contentIdentifierHasher.Hash(ResolveParentCode(mediaDeletion), mediaDeletion.Url), language));
                if (media == null) continue;
                yield return new TransformedItem<TMediaDeletionDto, TMedia>(mediaDeletion, media);
            }
        }

        /// <summary>
        /// The code of the entry that the record's media belongs to.
        /// </summary>
        protected abstract string ResolveParentCode(TMediaDeletionDto mediaDeletion);
    }
}
