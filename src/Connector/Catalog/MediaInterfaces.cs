using System.IO;

namespace Prinerio.Storefront.Connector.Catalog
{
    /// <summary>
    /// Fetches the file at an address.
    /// </summary>
    public interface IMediaDownloader
    {
        bool CanDownload(string url);

        /// <summary>
        /// The caller disposes the stream.
        /// </summary>
        Stream Download(string url);
    }

    /// <summary>
    /// Media content that the import creates; its ContentGuid is the identity it was imported under.
    /// </summary>
    public interface IMediaItem
    {
    }
}
