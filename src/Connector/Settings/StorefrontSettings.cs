/*
 * Binds the Storefront configuration section and implements all four settings interfaces with one
 * object, so every reader sees the same values.
 */
using System.Collections.Generic;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Common.Settings;

namespace Prinerio.Storefront.Connector.Settings
{
    /// <summary>
    /// The "Storefront" configuration section.
    /// </summary>
    public class StorefrontSettings : IDatabaseStagingSettings, IChannelConfiguration, IPipelineSettings, ILanguageInformation
    {
        public string ConnectionString { get; set; }
        public int? CommandTimeout { get; set; }
        public string StoreId { get; set; }
        public string DefaultLanguage { get; set; }
        /// <summary>
        /// Starts empty rather than null, so readers can enumerate the languages when none are
        /// configured.
        /// </summary>
        public List<string> Languages { get; set; } = new List<string>();

        /// <summary>
        /// Hands out the same list, typed as read-only, not a copy.
        /// </summary>
        IReadOnlyCollection<string> ILanguageInformation.Languages => Languages;
    }
}
