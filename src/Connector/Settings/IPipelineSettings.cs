namespace Prinerio.Storefront.Connector.Settings
{
    public interface IPipelineSettings
    {
        /// <summary>
        /// The language media content is created and looked up in.
        /// </summary>
        string MediaLanguage { get; }
    }
}
