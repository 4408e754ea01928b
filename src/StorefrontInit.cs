/*
 * Wires the connector into an ASP.NET Core service collection and builds a separate StructureMap
 * container next to it. The shared and Optimizely-specific services are registered first. The
 * container then scans the bootstrapper's assembly, copies in the service collection's
 * registrations and initializes StorefrontRunner once. It is kept in the static Container property
 * that scheduled jobs read, so this must run before any job executes.
 */
using Prinerio.Storefront.Connector.Bootstrapper;
using Prinerio.Storefront.Connector.Opti.Catalog;
using Prinerio.Storefront.Connector.Opti.Features.StorefrontTool.Services;
using Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Services;
using Microsoft.Extensions.DependencyInjection;
using StructureMap;
using StructureMap.Graph;

namespace Prinerio.Storefront.Connector.Opti
{
    public static class StorefrontInit
    {
        public static IContainer Container { get;  private set; }

        public static void AddPrinerioStorefront<TBootstrapper>(this IServiceCollection serviceCollection, TBootstrapper bootstrapper)
            where TBootstrapper : IStorefrontBootstrapper
        {
            StorefrontRunner.UseNetFramework = false;

            serviceCollection.AddStorefrontDependencies();
            serviceCollection.AddStorefrontOptiDependencies();

            ConfigureConnectorParallelContainer(serviceCollection, bootstrapper);
        }
        
        private static void ConfigureConnectorParallelContainer(IServiceCollection services, IStorefrontBootstrapper bootstrapper)
        {
            Container = new StructureMap.Container();

            Container.Configure(config =>
            {
                config.Scan(c =>
                {
                    c.AssemblyContainingType(bootstrapper.GetType());
                    c.WithDefaultConventions();
                    c.ConnectImplementationsToTypesClosing(typeof(IExistingCategoryLookup<>));
                });

                // Populate copies the registrations present at this moment, so services added to
                // the collection afterwards are not seen by this container.
                config.Populate(services);
            });

            // The initialization check keeps StorefrontRunner from being initialized twice for the
            // same container.
            if (!StorefrontRunner.IsInitialized(Container))
            {
                StorefrontRunner.Initialize(bootstrapper, Container);
            }
        }
    }
}
