/*
 * Loads content of type T below a given node through an IContentLoader taken from the service
 * locator at construction.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Prinerio.Storefront.Connector.Catalog;
using EPiServer;
using EPiServer.Core;
using EPiServer.ServiceLocation;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
	[SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Ignored")]
	public class BaseContentLoader<T>
	where T : IContent
	{
		private readonly IContentLoader _contentLoader;

		public BaseContentLoader()
		{
			_contentLoader = ServiceLocator.Current.GetInstance<IContentLoader>();
		}

		/// <summary>
		/// Walks the subtree depth first in the selector's language. With the default SortOrder
		/// each child comes before its descendants, and with ChildrenBeforeParent it comes after
		/// them, so for A containing B the results are A, B or B, A.
		/// </summary>
		protected IEnumerable<T> GetChildren(ContentReference parentLink, ILanguageSelector languageSelector, SortOrder sortOrder)
		{
			var children = _contentLoader.GetChildren<T>(parentLink, languageSelector.Language);

			foreach (var child in children)
			{
				if (sortOrder == default(SortOrder))
				{
					yield return child;
				}

				foreach (var descendant in GetChildren(child.ContentLink, languageSelector, sortOrder))
				{
					yield return descendant;
				}

				if (sortOrder == SortOrder.ChildrenBeforeParent)
				{
					yield return child;
				}
			}
		}
	}
}
