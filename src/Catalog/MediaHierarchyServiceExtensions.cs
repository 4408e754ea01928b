using System;
using EPiServer.Core;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    public static class MediaHierarchyServiceExtensions
    {
        /// <summary>
        /// Loads the mapping once; the function gives a category's folder, or the fallback folder for
        /// a category that has none.
        /// </summary>
        public static Func<ContentReference, ContentReference> GetContentFolderOfCategory(this IMediaHierarchyService mediaHierarchyService, ILanguageSelector languageSelector)
        {
            var folders = mediaHierarchyService.GetCategoryToContentFolderMapping(languageSelector);
            var fallback = mediaHierarchyService.GetContentFolderFallback(languageSelector);

            return category => folders.TryGetValue(category, out var folder) ? folder : fallback;
        }
    }
}
