/*
 * Keeps a weak record of which containers have been initialized and runs a named import module in
 * a child container. Initialize lets each project registration add services to the given
 * container, then records that container with its bootstrapper; IsInitialized reads that record.
 * Run checks the licence for all site hostnames and picks the module by name. It then builds a
 * disposable child container, configured by the registrations and an optional callback, and runs
 * the module under one root profiling item. The heartbeat gets that item before the run and null
 * after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Prinerio.Storefront.Connector.Bootstrapper;
using Prinerio.Storefront.Connector.Diagnostics;
using Prinerio.Storefront.Connector.Licensing;
using StructureMap;

namespace Prinerio.Storefront.Connector
{
    /// <summary>
    /// Initializes the storefront's container and runs import modules in it.
    /// </summary>
    public static class StorefrontRunner
    {
        /// <summary>
        /// Keys are held weakly, so a recorded container can still be garbage collected. Only an
        /// entry's presence is read here; the stored bootstrapper value is not.
        /// </summary>
        private static readonly ConditionalWeakTable<IContainer, object> InitializedContainers = new ConditionalWeakTable<IContainer, object>();

        /// <summary>
        /// False when the host runs on .NET (Core) rather than .NET Framework.
        /// </summary>
        public static bool UseNetFramework { get; set; } = true;

        public static bool IsInitialized(IContainer container)
        {
            // A null container counts as not initialized rather than throwing.
            return container != null && InitializedContainers.TryGetValue(container, out _);
        }

        /// <summary>
        /// Lets every project registration add its services to the global container.
        /// </summary>
        public static void Initialize(IStorefrontBootstrapper bootstrapper, IContainer container)
        {
            if (bootstrapper == null)
            {
                throw new ArgumentNullException(nameof(bootstrapper));
            }

            // These are resolved before Configure runs, so only registrations already in the
            // container take part.
            var registrations = container.GetAllInstances<IProjectDependencyRegistration>();
            container.Configure(configuration =>
            {
                foreach (var registration in registrations)
                {
                    registration.RegisterDependenciesInGlobalContainer(configuration);
                }
            });

            // AddOrUpdate lets Initialize run again on the same container; the later bootstrapper
            // replaces the earlier one.
            InitializedContainers.AddOrUpdate(container, bootstrapper);
        }

        /// <summary>
        /// Checks the licence for the site's hosts, then runs the named module in a container
        /// configured by every project registration (and configureModuleContainer, when given),
        /// under one root profiling item.
        /// </summary>
        public static IEnumerable<IProfilingItem> Run(IContainer container, string moduleName, Action<IProfilingItem> heartbeat, ISiteProvider siteProvider, Action<ConfigurationExpression> configureModuleContainer)
        {
            var hostnames = siteProvider.GetAllHostnames();
            // This check fails before any module is looked up or child container created; the
            // message joins the hostnames with ", ".
            if (!container.GetInstance<ILicenseService>().IsLicensed(hostnames))
            {
                throw new LicenseException($"The licence does not cover the hosts: {string.Join(", ", hostnames)}");
            }

            // The name match is exact and case-sensitive. If several modules share a name, the
            // first one resolved runs.
            var module = container.GetAllInstances<IStorefrontModule>().FirstOrDefault(x => x.Name == moduleName)
                ?? throw new ArgumentException($"No module named {moduleName} is registered.", nameof(moduleName));

            var rootItem = new ProfilingItem(moduleName, heartbeat);
            // The child container is disposed when the module ends, even when it throws.
            using (var moduleContainer = container.CreateChildContainer())
            {
                moduleContainer.Configure(configuration =>
                {
                    foreach (var registration in container.GetAllInstances<IProjectDependencyRegistration>())
                    {
                        registration.RegisterDependenciesInModuleContainer(new RegistrationContext(configuration));
                    }

                    // This runs after every registration, so its registrations are applied last.
                    configureModuleContainer?.Invoke(configuration);
                });

                try
                {
                    heartbeat?.Invoke(rootItem);
                    rootItem.Monitor(() =>
                    {
                        module.Run(moduleContainer, rootItem);
                        return true;
                    });
                }
                finally
                {
                    // Null tells the heartbeat the run is over. It is sent even when the module
                    // throws, before the exception leaves Run.
                    heartbeat?.Invoke(null);
                }
            }

            // The result always holds just the root item.
            return new[] { rootItem };
        }
    }
}
