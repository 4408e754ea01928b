/*
 * Saves each transformed media item through IMediaStorage into the folder for its entry's
 * category, then passes the item on unchanged. The folder lookup is resolved once per enumeration
 * in the context's language, and each save runs as one profiled step. The progress lines name the
 * entry, not the media, and subclasses choose the category.
 */
using System;
using System.Collections.Generic;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using log4net;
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
        private readonly LanguageSelectorFactory _languageSelectorFactory;
        private readonly IMediaStorage _mediaStorage;
        private readonly IMediaHierarchyService _mediaHierarchyService;
        private readonly ILogMessageBuilder _logMessageBuilder;
        private readonly ILog _log;

        protected MediaWriter(IMediaStorage mediaStorage, IMediaHierarchyService mediaHierarchyService, IStorefrontLoggerFactory storefrontLoggerFactory, ILogMessageBuilder logMessageBuilder)
        {
            // This comes from ServiceLocator, so the service provider must be set first.
            _languageSelectorFactory = ServiceLocator.Current.GetInstance<LanguageSelectorFactory>();

            _mediaStorage = mediaStorage;
            _mediaHierarchyService = mediaHierarchyService;
            _logMessageBuilder = logMessageBuilder;
            _log = storefrontLoggerFactory.ProgressLog;
        }

        /// <summary>
        /// Saves each media in the folder of its entry's category, or in the fallback folder where
        /// the category has none, and logs it under its entry.
        /// </summary>
        public IEnumerable<TransformedItem<TransformedItem<TEntryMediaDto, TEntry>, TMedia>> Write(ImportContext context, IEnumerable<TransformedItem<TransformedItem<TEntryMediaDto, TEntry>, TMedia>> transformedItems, IRuntimeProfilingItem profilingItem)
        {
            if (transformedItems == null)
            {
                throw new ArgumentNullException(nameof(transformedItems));
            }

            var contentFolderOfCategory = _mediaHierarchyService.GetContentFolderOfCategory(_languageSelectorFactory.Create(context.Language));

            foreach (var transformedItem in transformedItems)
            {
                var entry = transformedItem.Source.Target;
                profilingItem.MonitorStep(() =>
                {
                    _mediaStorage.Save(transformedItem.Target, contentFolderOfCategory(GetCategoryReference(entry)));
                    // This is logged only after the save returns, so a failed save leaves no
                    // Saving line.
                    _log.Info(_logMessageBuilder.Save(entry));
                });

                // With ProfilingItem a failed step rethrows, so Done is logged only for saved
                // items, and the enumeration stops at the first failure.
                _log.Info(_logMessageBuilder.Done(entry));
                yield return transformedItem;
            }
        }

        /// <summary>
        /// The category whose folder holds the media.
        /// </summary>
        protected abstract ContentReference GetCategoryReference(TEntry entry);
    }
}
