using System.Collections.Generic;
using System.Linq;
using EPiServer;
using EPiServer.Core;
using EPiServer.DataAccess;
using EPiServer.Security;
using EPiServer.ServiceLocation;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Settings;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// Loads the store's media folders below the global assets root.
    /// </summary>
    public class ContentFolderLoader<T> : BaseContentLoader<T>, IContentFolderLoader<T>
        where T : ContentFolder
    {
        private readonly IContentRepository _contentRepository;
        private readonly IChannelConfiguration _channelConfiguration;
        private readonly ICatalogCodeResolver _catalogCodeResolver;

        public ContentFolderLoader(IChannelConfiguration channelConfiguration, ICatalogCodeResolver catalogCodeResolver)
        {
            _contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();

            _channelConfiguration = channelConfiguration;
            _catalogCodeResolver = catalogCodeResolver;
        }

        /// <summary>
        /// Every folder below the store's media root folder.
        /// </summary>
        public IEnumerable<T> LoadAll(ILanguageSelector languageSelector, SortOrder order = SortOrder.Index)
        {
            return GetChildren(GetRootContentFolder(languageSelector).ContentLink, languageSelector, order);
        }

        /// <summary>
        /// The folder named like the store's catalog, directly below the global assets root; it is
        /// created when it is not there.
        /// </summary>
        public T GetRootContentFolder(ILanguageSelector languageSelector)
        {
            var name = _catalogCodeResolver.ResolveCode(_channelConfiguration.StoreId);
            var root = _contentRepository.GetChildren<T>(ContentReference.GlobalAssetsRoot, languageSelector.Language).FirstOrDefault(x => x.Name == name);
            if (root == null)
            {
                root = _contentRepository.GetDefault<T>(ContentReference.GlobalAssetsRoot, languageSelector.Language);
                root.Name = name;
                _contentRepository.Save(root, SaveAction.Publish, AccessLevel.NoAccess);
            }

            return root;
        }
    }
}
