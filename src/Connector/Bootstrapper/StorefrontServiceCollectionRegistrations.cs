/*
 * Registers the connector's settings, logging, connection factory, code resolvers, media helpers
 * and status rendering as singletons, so each one resolves to a single shared instance for the
 * life of the container.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Common.Settings;
using Prinerio.Storefront.Connector.Diagnostics;
using Prinerio.Storefront.Connector.Logging;
using Prinerio.Storefront.Connector.Settings;

namespace Prinerio.Storefront.Connector.Bootstrapper
{
    public static class StorefrontServiceCollectionRegistrations
    {
        /// <summary>
        /// Registers the connector's own services; the settings come from the "Storefront" configuration section.
        /// </summary>
        public static void AddStorefrontDependencies(this IServiceCollection services)
        {
            // Get returns null when the section is missing or empty, and the defaults apply then:
            // no connection string, no timeout and an empty language list.
            services.AddSingleton(x => x.GetRequiredService<IConfiguration>().GetSection("Storefront").Get<StorefrontSettings>() ?? new StorefrontSettings());
            // All four settings interfaces resolve to this one StorefrontSettings instance, so
            // they always agree.
            services.AddSingleton<IDatabaseStagingSettings>(x => x.GetRequiredService<StorefrontSettings>());
            services.AddSingleton<IChannelConfiguration>(x => x.GetRequiredService<StorefrontSettings>());
            services.AddSingleton<IPipelineSettings>(x => x.GetRequiredService<StorefrontSettings>());
            services.AddSingleton<ILanguageInformation>(x => x.GetRequiredService<StorefrontSettings>());

            services.AddSingleton<IStorefrontLoggerFactory, StorefrontLoggerFactory>();
            // A host that registered its own connection factory first keeps it.
            services.TryAddSingleton<IConnectionFactory, SqlConnectionFactory>();

            services.AddSingleton<CodeResolver>();
            // One CodeResolver serves all three resolver interfaces and shares whatever state it
            // holds.
            services.AddSingleton<ICatalogCodeResolver>(x => x.GetRequiredService<CodeResolver>());
            services.AddSingleton<ICategoryCodeResolver>(x => x.GetRequiredService<CodeResolver>());
            services.AddSingleton<IVariationCodeResolver>(x => x.GetRequiredService<CodeResolver>());
            services.AddSingleton<IVariationNameFormatter, VariationNameFormatter>();
            services.AddSingleton<IContentIdentifierHasher, ContentIdentifierHasher>();
            // This is added, not try-added, so a host can register more downloaders and
            // IEnumerable<IMediaDownloader> receives all of them; MediaTransformer uses the first
            // one that accepts an address.
            services.AddSingleton<IMediaDownloader, HttpMediaDownloader>();

            services.AddSingleton<IStatusRendererFactory, StatusRendererFactory>();
            services.AddSingleton<IReportRenderer, ReportRenderer>();
        }
    }
}
