namespace Prinerio.Storefront.Connector.Catalog
{
    /// <summary>
    /// Fetches the file at an address.
    /// </summary>
    public interface IMediaDownloader
    {
    }

    /// <summary>
    /// Imported media content that knows the identity it was imported under.
    /// </summary>
    public interface IMediaItem
    {
    }
}
