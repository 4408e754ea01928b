using System;
using System.Collections.Generic;
using EPiServer.Core;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// Loads the store's media folders below the global assets root.
    /// </summary>
    public class ContentFolderLoader<T> : BaseContentLoader<T>, IContentFolderLoader<T>
        where T : ContentFolder
    {
        public IEnumerable<T> LoadAll(ILanguageSelector languageSelector, Connector.Catalog.SortOrder order = Connector.Catalog.SortOrder.Index)
        {
            throw new NotImplementedException();
        }

        public T GetRootContentFolder(ILanguageSelector languageSelector)
        {
            throw new NotImplementedException();
        }
    }
}
