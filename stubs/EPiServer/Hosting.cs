// Stand-in for the Optimizely CMS host services: service locator, site definitions, Dynamic Data Store, scheduled jobs, admin menu.
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Commerce.Catalog.Linking;
using EPiServer.Data.Dynamic;
using EPiServer.Web;
using Mediachase.Commerce.Catalog;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace EPiServer.ServiceLocation
{
    public interface IServiceLocator
    {
        T GetInstance<T>();
    }

    /// <summary>
    /// Reads the host's service provider, which the host sets once at start.
    /// </summary>
    public static class ServiceLocator
    {
        public static IServiceLocator Current { get; private set; }

        public static void SetServiceProvider(IServiceProvider serviceProvider)
        {
            Current = new ProviderLocator(serviceProvider);
        }

        private class ProviderLocator : IServiceLocator
        {
            private readonly IServiceProvider _serviceProvider;

            public ProviderLocator(IServiceProvider serviceProvider)
            {
                _serviceProvider = serviceProvider;
            }

            public T GetInstance<T>() => _serviceProvider.GetRequiredService<T>();
        }
    }

    public static class StandInServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the in-memory CMS and Commerce services and the site definitions of configuration's "Sites" section.
        /// </summary>
        public static IServiceCollection AddOptimizelyStandIn(this IServiceCollection services)
        {
            services.AddSingleton<InMemoryContentRepository>();
            services.AddSingleton<IContentRepository>(x => x.GetRequiredService<InMemoryContentRepository>());
            services.AddSingleton<IContentLoader>(x => x.GetRequiredService<InMemoryContentRepository>());
            services.AddSingleton<IRelationRepository, InMemoryRelationRepository>();
            services.AddSingleton<ReferenceConverter>();
            services.AddSingleton<Core.LanguageSelectorFactory>();
            services.AddSingleton<Framework.Blobs.IBlobFactory, Framework.Blobs.InMemoryBlobFactory>();
            services.AddSingleton<DynamicDataStoreFactory>();
            services.AddSingleton<ISiteDefinitionRepository, ConfigurationSiteDefinitionRepository>();
            return services;
        }
    }
}

namespace EPiServer.Web
{
    public class HostDefinition
    {
        public string Name { get; set; }
    }

    public class SiteDefinition
    {
        public string Name { get; set; }
        public IList<HostDefinition> Hosts { get; set; } = new List<HostDefinition>();
    }

    public interface ISiteDefinitionRepository
    {
        IEnumerable<SiteDefinition> List();
    }

    public class ConfigurationSiteDefinitionRepository : ISiteDefinitionRepository
    {
        private readonly IConfiguration _configuration;

        public ConfigurationSiteDefinitionRepository(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public IEnumerable<SiteDefinition> List()
        {
            // Sites are read from the configuration's Sites section in this stub, each being a
            // Name plus a Hosts list of plain host names. Optimizely loads site definitions from
            // its database.
            return _configuration.GetSection("Sites").GetChildren().Select(site => new SiteDefinition
            {
                Name = site["Name"],
                Hosts = site.GetSection("Hosts").GetChildren().Select(host => new HostDefinition { Name = host.Value }).ToList()
            }).ToList();
        }
    }
}

namespace EPiServer.Data
{
    public class Identity
    {
        public Guid ExternalId { get; } = Guid.NewGuid();
    }
}

namespace EPiServer.Data.Dynamic
{
    public interface IDynamicData
    {
        EPiServer.Data.Identity Id { get; set; }
    }

    public class DynamicDataStore
    {
        private readonly List<IDynamicData> _items = new List<IDynamicData>();

        public IEnumerable<T> Items<T>()
        {
            lock (_items)
            {
                return _items.OfType<T>().ToList();
            }
        }

        public EPiServer.Data.Identity Save(IDynamicData value)
        {
            lock (_items)
            {
                // Only a value that has no Id is added, and items are held by reference. So a
                // value that arrives with an Id is never stored, and later changes to a saved
                // object show up without another Save. The Dynamic Data Store instead writes each
                // saved value under its Id.
                if (value.Id == null)
                {
                    value.Id = new EPiServer.Data.Identity();
                    _items.Add(value);
                }

                return value.Id;
            }
        }

        public void DeleteAll()
        {
            lock (_items)
            {
                _items.Clear();
            }
        }
    }

    public class DynamicDataStoreFactory
    {
        private readonly Dictionary<Type, DynamicDataStore> _stores = new Dictionary<Type, DynamicDataStore>();

        public DynamicDataStore CreateStore(Type type)
        {
            lock (_stores)
            {
                return _stores.TryGetValue(type, out var store) ? store : _stores[type] = new DynamicDataStore();
            }
        }
    }
}

namespace EPiServer.Scheduler
{
    public abstract class ScheduledJobBase
    {
        public event EventHandler<string> StatusChanged;

        public abstract string Execute();

        protected void OnStatusChanged(string statusMessage)
        {
            StatusChanged?.Invoke(this, statusMessage);
        }
    }
}

namespace EPiServer.Shell.Navigation
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MenuProviderAttribute : Attribute
    {
    }

    public interface IMenuProvider
    {
        IEnumerable<MenuItem> GetMenuItems();
    }

    public abstract class MenuItem
    {
        protected MenuItem(string text, string path, string url)
        {
            Text = text;
            Path = path;
            Url = url;
        }

        public string Text { get; }
        public string Path { get; }
        public string Url { get; }
        public Func<HttpContext, bool> IsAvailable { get; set; }
        public int SortIndex { get; set; }
        public string AuthorizationPolicy { get; set; }
    }

    public class UrlMenuItem : MenuItem
    {
        public UrlMenuItem(string text, string path, string url) : base(text, path, url)
        {
        }
    }
}
