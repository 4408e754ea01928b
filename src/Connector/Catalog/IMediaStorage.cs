using System;
using System.Globalization;
using EPiServer.Core;

namespace Prinerio.Storefront.Connector.Catalog
{
    /// <summary>
    /// Finds imported media by identity and saves media content in a folder.
    /// </summary>
    public interface IMediaStorage
    {
        /// <summary>
        /// The media content whose ContentGuid is the identifier; null when there is none.
        /// </summary>
        TMedia GetExistingOrNull<TMedia>(Guid identifier, CultureInfo language) where TMedia : MediaData;

        /// <summary>
        /// Saves and publishes the media in the folder.
        /// </summary>
        ContentReference Save(MediaData media, ContentReference folder);
    }
}
