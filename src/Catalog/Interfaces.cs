/*
 * Declares the contracts that the catalog import code in this namespace is written against. They
 * cover loading categories and media folders per language, finding existing categories, building
 * log text, keeping the media tree in line with the category tree, finding a product's variations
 * and converting incoming property values. The loader and lookup interfaces are covariant, so a
 * loader of a derived node type can be passed where a loader of NodeContent is expected.
 */
using System.Collections.Generic;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
	public interface ICategoryLoader<out T> where T : NodeContent
	{
		/// <summary>
		/// The order defaults to SortOrder.Index when the caller does not pass one.
		/// </summary>
		IEnumerable<T> LoadAll(ILanguageSelector languageSelector, SortOrder order = SortOrder.Index);
	}

	public interface IContentFolderLoader<out TContentFolder>
		where TContentFolder : ContentFolder
	{
		IEnumerable<TContentFolder> LoadAll(ILanguageSelector languageSelector, SortOrder order = SortOrder.Index);
		TContentFolder GetRootContentFolder(ILanguageSelector languageSelector);
	}

	public interface IExistingCategoryLookup<out T> where T : NodeContent
	{
		/// <summary>
		/// Takes the language first and then the code, so one code can match a different category
		/// in each language.
		/// </summary>
		T GetExistingOrNull(string language, string code);
	}

	public interface ILogMessageBuilder
	{
		string Save(CatalogContentBase content);
		string Done(CatalogContentBase content);
		string Delete(CatalogContentBase content);
		string Delete<T>(ContentReference contentReference) where T : CatalogContentBase;
	}

	public interface IMediaHierarchyService
	{
		/// <summary>
		/// The dictionary is keyed by category reference, and each value is that category's content
		/// folder.
		/// </summary>
		Dictionary<ContentReference, ContentReference> GetCategoryToContentFolderMapping(ILanguageSelector languageSelector);
		void SynchronizeMediaTree(ILanguageSelector languageSelector);
		ContentReference GetContentFolderFallback(ILanguageSelector languageSelector);
	}

	public interface IProductVariationFinder
	{
		IEnumerable<ContentReference> GetVariations(ProductContent product);
	}

	public interface IPropertyValueConverter
	{
		/// <summary>
		/// Implementations decide from both the incoming property type and the target property, as
		/// TextPropertyValueConverter does, so callers should test CanConvert before calling
		/// Convert.
		/// </summary>
		bool CanConvert(PropertyType propertyType, object value, PropertyData epiProperty);
		object Convert(PropertyType propertyType, object value, PropertyData epiProperty);
	}
}
