/*
 * Keeps, for every category, a media folder found by the hash of the category's code, and looks
 * those folders up again. SynchronizeMediaTree creates missing folders and renames stale ones.
 * GetCategoryToContentFolderMapping reads the result without changing anything, so a category gets
 * a folder from it only after a synchronisation has created one. Both methods read categories and
 * folders through the loaders. They find a folder by the same hash, which ties the two methods
 * together. GetContentFolderFallback gives the store's root folder.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using EPiServer.DataAccess;
using EPiServer.Security;
using EPiServer.ServiceLocation;
using Prinerio.Storefront.Connector.Common;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// Keeps a media folder tree that mirrors the category tree. A category's folder is the one whose
    /// ContentGuid is the hash of the category's code, so it stays the same when the category is
    /// renamed.
    /// </summary>
    public class MediaHierarchyService : IMediaHierarchyService
    {
        private readonly IContentRepository _contentRepository;
        private readonly ICategoryLoader<NodeContent> _categoryLoader;
        private readonly IContentFolderLoader<ContentFolder> _contentFolderLoader;
        private readonly IContentIdentifierHasher _contentIdentifierHasher;

        public MediaHierarchyService(ICategoryLoader<NodeContent> categoryLoader, IContentFolderLoader<ContentFolder> contentFolderLoader, IContentIdentifierHasher contentIdentifierHasher)
        {
            _contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();

            _categoryLoader = categoryLoader;
            _contentFolderLoader = contentFolderLoader;
            _contentIdentifierHasher = contentIdentifierHasher;
        }

        public Dictionary<ContentReference, ContentReference> GetCategoryToContentFolderMapping(ILanguageSelector languageSelector)
        {
            var folders = _contentFolderLoader.LoadAll(languageSelector).ToDictionary(x => x.ContentGuid, x => x.ContentLink);
            var mapping = new Dictionary<ContentReference, ContentReference>();

            foreach (var category in _categoryLoader.LoadAll(languageSelector))
            {
                // This uses the same hash of the code alone as SynchronizeMediaTree, so a folder
                // it created is found here. Categories with no matching folder are left out of the
                // result.
                if (folders.TryGetValue(_contentIdentifierHasher.Hash(category.Code), out var folder))
                {
                    mapping[category.ContentLink] = folder;
                }
            }

            return mapping;
        }

        /// <summary>
        /// Categories come parent first, so a missing folder is created in the folder of its parent
        /// category, or in the root for a top category. Existing folders are renamed, not moved.
        /// </summary>
        public void SynchronizeMediaTree(ILanguageSelector languageSelector)
        {
            var root = _contentFolderLoader.GetRootContentFolder(languageSelector).ContentLink;
            var folders = _contentFolderLoader.LoadAll(languageSelector).ToDictionary(x => x.ContentGuid);
            var mapping = new Dictionary<ContentReference, ContentReference>();

            foreach (var category in _categoryLoader.LoadAll(languageSelector))
            {
                var identifier = _contentIdentifierHasher.Hash(category.Code);
                if (!folders.TryGetValue(identifier, out var folder))
                {
                    // The mapping holds only folders from this run, so the parent's folder is
                    // found only if the parent came earlier. A top category's parent link is the
                    // catalog, which is never in the mapping, so its folder goes in the root.
                    folder = _contentRepository.GetDefault<ContentFolder>(mapping.TryGetValue(category.ParentLink, out var parentFolder) ? parentFolder : root, languageSelector.Language);
                    // The identity is set before the first save, so later runs find this folder by
                    // the hash.
                    folder.ContentGuid = identifier;
                }

                var folderLink = folder.ContentLink;
                // A new folder reaches Save only through this branch, so it is stored only when
                // its default name differs from the category's.
                if (folder.Name != category.Name)
                {
                    folder = (ContentFolder)folder.CreateWritableClone();
                    folder.Name = category.Name;
                    // A new folder has no link until it is saved, and its children need the link
                    // that Save returns.
                    folderLink = _contentRepository.Save(folder, SaveAction.Publish, AccessLevel.NoAccess);
                }

                // The link is recorded even when nothing was saved, so child categories can find
                // their parent's folder.
                mapping[category.ContentLink] = folderLink;
            }
        }

        public ContentReference GetContentFolderFallback(ILanguageSelector languageSelector)
        {
            return _contentFolderLoader.GetRootContentFolder(languageSelector).ContentLink;
        }
    }
}
