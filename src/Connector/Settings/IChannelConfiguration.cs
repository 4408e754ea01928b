namespace Prinerio.Storefront.Connector.Settings
{
    public interface IChannelConfiguration
    {
        /// <summary>
        /// The record id of the store whose catalog is imported.
        /// </summary>
        string StoreId { get; }
    }
}
