using EPiServer.Core;

namespace Prinerio.Storefront.Connector.Catalog
{
    /// <summary>
    /// Finds imported media by identity and stores media content with its file.
    /// </summary>
    public interface IMediaStorage
    {
        TMedia GetExistingOrNull<TMedia>(string identifier) where TMedia : MediaData, IMediaItem;
        ContentReference Save(MediaData media, ContentReference folder);
    }
}
