namespace Prinerio.Storefront.Connector.Settings
{
    public interface IPipelineSettings
    {
    }
}
