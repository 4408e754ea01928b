namespace Prinerio.Storefront.Connector.Common.Staging
{
    /// <summary>
    /// The kind of a staged document, stored as its number in StagingDocuments.Type.
    /// </summary>
    public enum StagingType
    {
        Store = 1,
        CategoryNode = 2,
        CategoryNodeDeletion = 3,
        Product = 4,
        Media = 5,
        MediaDeletion = 6
    }
}
