/*
 * Connection settings for the staging database; a null CommandTimeout leaves the default.
 */
namespace Prinerio.Storefront.Connector.Common.Settings
{
    public interface IDatabaseStagingSettings
    {
        string ConnectionString { get; }
        int? CommandTimeout { get; }
    }
}
