namespace Prinerio.Storefront.Connector.Catalog
{
    /// <summary>
    /// Finds imported media by identity and stores media content with its file.
    /// </summary>
    public interface IMediaStorage
    {
    }
}
