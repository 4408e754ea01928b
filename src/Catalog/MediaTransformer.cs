/*
 * Turns each pair of media record and entry into a media content item that holds the file at the
 * record's address. Once per enumeration, Transform resolves the function that maps a category to
 * its media folder, along with the default language. Then, in a profiled step per pair,
 * TransformItem picks a downloader and derives an identity from the entry's code and the address.
 * It reuses or creates the media under that identity and writes the downloaded bytes into a new
 * blob. Subclasses supply the entry code and may choose another category.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using EPiServer;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using EPiServer.Framework.Blobs;
using EPiServer.ServiceLocation;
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
        private readonly IContentRepository _contentRepository;
        private readonly IBlobFactory _blobFactory;
        private readonly LanguageSelectorFactory _languageSelectorFactory;
        private readonly IContentIdentifierHasher _contentIdentifierHasher;
        private readonly IMediaStorage _mediaStorage;
        private readonly IMediaHierarchyService _mediaHierarchyService;
        private readonly IPipelineSettings _pipelineSettings;
        private readonly IEnumerable<IMediaDownloader> _mediaDownloaders;

        protected MediaTransformer(IContentIdentifierHasher contentIdentifierHasher, IMediaStorage mediaStorage, IMediaHierarchyService mediaHierarchyService,
            IPipelineSettings pipelineSettings, IEnumerable<IMediaDownloader> mediaDownloaders)
        {
            // These three come from ServiceLocator, so the service provider must be set before a
            // subclass is built.
            _contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();
            _blobFactory = ServiceLocator.Current.GetInstance<IBlobFactory>();
            _languageSelectorFactory = ServiceLocator.Current.GetInstance<LanguageSelectorFactory>();

            _contentIdentifierHasher = contentIdentifierHasher;
            _mediaStorage = mediaStorage;
            _mediaHierarchyService = mediaHierarchyService;
            _pipelineSettings = pipelineSettings;
            _mediaDownloaders = mediaDownloaders;
        }

        public IEnumerable<TransformedItem<TransformedItem<TEntryMediaDto, TEntry>, TMedia>> Transform(ImportContext context, IEnumerable<TransformedItem<TEntryMediaDto, TEntry>> items, IRuntimeProfilingItem profilingItem)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // This is resolved once per enumeration, in the context's language, and reused for
            // every item.
            var contentFolderOfCategory = _mediaHierarchyService.GetContentFolderOfCategory(_languageSelectorFactory.Create(context.Language));
            // Media are always read and created in the pipeline's default language, not in the
            // context's language; a null language name throws on the first enumeration, before any
            // item.
            var language = CultureInfo.GetCultureInfo(_pipelineSettings.DefaultLanguage);

            foreach (var item in items)
            {
                // This runs outside the profiled step, so a failure while finding the folder is
                // neither counted nor recorded as a step failure.
                var folder = contentFolderOfCategory(GetCategoryReference(item.Target));
                yield return profilingItem.MonitorStep(() => new TransformedItem<TransformedItem<TEntryMediaDto, TEntry>, TMedia>(item, TransformItem(item, folder, language)));
            }
        }

        /// <summary>
        /// Reuses the media of the same identity, or creates it in the folder, and gives it the
        /// downloaded file.
        /// </summary>
        private TMedia TransformItem(TransformedItem<TEntryMediaDto, TEntry> item, ContentReference folder, CultureInfo language)
        {
            var url = item.Source.Url;
            // The downloaders are tried in the order the sequence gives them; an address that none
            // accepts throws, and the profiled step records that as the item's failure.
            var downloader = _mediaDownloaders.FirstOrDefault(x => x.CanDownload(url)) ?? throw new NotSupportedException($"No media downloader takes \"{url}\"");
            // This value becomes the media's ContentGuid and is also the lookup key, so media
            // stored under it on an earlier import is reused instead of created again.
            var identifier = _contentIdentifierHasher.Hash(ResolveCode(item.Target), url);

            // Stored content is read-only, so a writable clone is taken before it is changed.
            var media = (TMedia)_mediaStorage.GetExistingOrNull<TMedia>(identifier, language)?.CreateWritableClone();
            if (media == null)
            {
                media = _contentRepository.GetDefault<TMedia>(folder, language);
                media.ContentGuid = identifier;
                // The name is the last segment of the address's path, without the query: a path of
                // /img/shoe.jpg with ?v=2 gives shoe.jpg. Reused media keep their old name.
                media.Name = Path.GetFileName(new Uri(url).AbsolutePath);
            }

            using (var file = downloader.Download(url))
            {
                // A new blob is made on every import, for existing media too; its extension comes
                // from the name, so shoe.jpg gives .jpg, and a name without an extension gives
                // none.
                media.BinaryData = _blobFactory.CreateBlob(media.BinaryDataContainer, Path.GetExtension(media.Name));
                media.BinaryData.Write(file);
            }

            return media;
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
