using Prinerio.Storefront.Connector.Common.Catalog;

namespace Prinerio.Storefront.Connector.Settings
{
    /// <summary>
    /// The media stages create and look up media content in the default language.
    /// </summary>
    public interface IPipelineSettings : ILanguageInformation
    {
    }
}
