using System;
using System.Collections.Generic;
using EPiServer.Core;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// Keeps a media folder tree that mirrors the category tree.
    /// </summary>
    public class MediaHierarchyService : IMediaHierarchyService
    {
        public Dictionary<ContentReference, ContentReference> GetCategoryToContentFolderMapping(ILanguageSelector languageSelector)
        {
            throw new NotImplementedException();
        }

        public void SynchronizeMediaTree(ILanguageSelector languageSelector)
        {
            throw new NotImplementedException();
        }

        public ContentReference GetContentFolderFallback(ILanguageSelector languageSelector)
        {
            throw new NotImplementedException();
        }
    }
}
