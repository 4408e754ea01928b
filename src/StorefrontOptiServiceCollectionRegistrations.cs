/*
 * Registers the Optimizely-side connector services in the ASP.NET Core service collection, which
 * StorefrontInit later copies into its StructureMap container. The three tools share
 * IStorefrontTool, so they can be resolved together as an enumerable. The visualizer factory,
 * key-value storage and several other services are singletons that live for the application's
 * lifetime.
 */
using Prinerio.Storefront.Connector.Bootstrapper;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Migration;
using Prinerio.Storefront.Connector.Common.Staging;
using Prinerio.Storefront.Connector.Opti.Catalog;
using Prinerio.Storefront.Connector.Opti.Features;
using Prinerio.Storefront.Connector.Opti.Features.StorefrontTool.Services;
using Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Services;
using Prinerio.Storefront.Connector.Tooling;
using Microsoft.Extensions.DependencyInjection;

namespace Prinerio.Storefront.Connector.Opti
{
    public static class StorefrontOptiServiceCollectionRegistrations
    {
        public static void AddStorefrontOptiDependencies(this IServiceCollection services)
        {
            services.AddTransient<IResourceResolver, ResourceResolver>();

            services.AddTransient<IStorefrontTool, MigrationTool>();
            services.AddTransient<IStorefrontTool, StagingTool>();
            services.AddTransient<IStorefrontTool, StagingVisualizerTool>();
            services.AddSingleton<IStagingVisualizerFactory, StagingVisualizerFactory>();

            services.AddSingleton<ILogMessageBuilder, LogMessageBuilder>();
            services.AddSingleton<IMediaStorage, MediaStorage>();
            services.AddSingleton<IStagingMigrationService, StagingMigrationService>();

            // As a singleton, KeyValueStorage creates its dynamic data store once and reuses it
            // for every call.
            services.AddSingleton<IKeyValueStorage, KeyValueStorage>();
            services.AddTransient<IMigrationEngine, MigrationEngine>();
            services.AddSingleton<IProjectDependencyRegistration, ProjectDependencyRegistration>();
        }
    }
}
