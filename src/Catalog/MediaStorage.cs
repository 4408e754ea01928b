using System;
using System.Globalization;
using EPiServer;
using EPiServer.Core;
using EPiServer.DataAccess;
using EPiServer.Security;
using EPiServer.ServiceLocation;
using Prinerio.Storefront.Connector.Catalog;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// Imported media is identified by its ContentGuid, which the media transformers set to the
    /// hash of the entry's code and the file's address.
    /// </summary>
    public class MediaStorage : IMediaStorage
    {
        private readonly IContentRepository _contentRepository;

        public MediaStorage()
        {
            _contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();
        }

        public TMedia GetExistingOrNull<TMedia>(Guid identifier, CultureInfo language) where TMedia : MediaData
        {
            return _contentRepository.TryGet<TMedia>(identifier, language, out var media) ? media : null;
        }

        public ContentReference Save(MediaData media, ContentReference folder)
        {
            media.ParentLink = folder;
            return _contentRepository.Save(media, SaveAction.Publish, AccessLevel.NoAccess);
        }
    }
}
