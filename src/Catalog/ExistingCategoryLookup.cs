/*
 * Looks up an existing category node by code. CategoryLoader loads all nodes in the requested
 * language, in index order, and the first node whose code matches, ignoring case, is returned;
 * with no match the result is null.
 */
using System;
using System.Linq;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using Prinerio.Storefront.Connector.Catalog;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// Finds a category node by code among the nodes of the configured store's catalog.
    /// </summary>
    public class ExistingCategoryLookup<T> : IExistingCategoryLookup<T>
        where T : NodeContent
    {
        private readonly CategoryLoader<T> _categoryLoader;
        private readonly LanguageSelectorFactory _languageSelectorFactory;

        public ExistingCategoryLookup(CategoryLoader<T> categoryLoader)
        {
            _categoryLoader = categoryLoader ?? throw new ArgumentNullException(nameof(categoryLoader));
            // This comes from ServiceLocator, so the service provider must be set before this
            // class is built.
            _languageSelectorFactory = ServiceLocator.Current.GetInstance<LanguageSelectorFactory>();
        }

        public T GetExistingOrNull(string language, string code)
        {
            // The full set is loaded on every call; when two codes differ only in case, the one
            // earlier in index order wins.
            return _categoryLoader.LoadAll(_languageSelectorFactory.Create(language), SortOrder.Index)
                .FirstOrDefault(x => string.Equals(x.Code, code, StringComparison.OrdinalIgnoreCase));
        }
    }
}
