/*
 * Sets the display name of each matched variation on the products being imported. For every
 * transformed item, it builds a case-insensitive code lookup of the target variations. It then
 * resolves each source variation's RecordId to a code and writes a name formatted from the
 * variation and its parent product. Items are produced lazily, one per item, and each is timed
 * through the profiling step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Diagnostics;
using EPiServer.Commerce.Catalog.ContentTypes;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
	public class VariationNamePatcher<TProductDto, TProduct, TVariation> : IPatcher<TProductDto, ProductToSave<TProduct, TVariation>>
		where TProductDto : IProductDto
		where TProduct : ProductContent
		where TVariation : VariationContent
	{
		private readonly IVariationCodeResolver _variationCodeResolver;
		private readonly IVariationNameFormatter _variationNameFormatter;
		private readonly ILanguageInformation _languageInformation;

		public VariationNamePatcher(IVariationCodeResolver variationCodeResolver, IVariationNameFormatter variationNameFormatter, ILanguageInformation languageInformation)
		{
			_languageInformation = languageInformation;
			_variationCodeResolver = variationCodeResolver;
			_variationNameFormatter = variationNameFormatter;
		}

		/// <summary>
		/// Because this is an iterator, nothing runs until the result is enumerated. That includes
		/// the null check, so a caller that never enumerates sets no names and sees no exception.
		/// </summary>
		public IEnumerable<TransformedItem<TProductDto, ProductToSave<TProduct, TVariation>>> Patch(ImportContext context,
			IEnumerable<TransformedItem<TProductDto, ProductToSave<TProduct, TVariation>>> transformedItems, IRuntimeProfilingItem profilingItem)
		{
			if (transformedItems == null)
			{
				throw new ArgumentNullException(nameof(transformedItems));
			}

			foreach (var item in transformedItems)
			{
				yield return profilingItem.MonitorStep(() =>
				{
					// If two variation codes differ only in case, for example "ABC" and "abc",
					// this throws inside the monitored step.
					var variationLookup = item.Target.Variations.ToDictionary(v => v.Code, StringComparer.OrdinalIgnoreCase);
					foreach (var variationDto in item.Source.Variations)
					{
						var variationEntity = variationLookup.GetValueOrDefault(_variationCodeResolver.ResolveCode(variationDto.RecordId));
						if (variationEntity == null)
						{
							continue;
						}

						// The name is always formatted for the default language, whatever language
						// the import context carries.
						variationEntity.DisplayName = _variationNameFormatter.FormatVariationName<IVariationDto, TProductDto>(variationDto, item.Source, _languageInformation.DefaultLanguage);
					}

					return item;
				});
			}
		}
	}
}
