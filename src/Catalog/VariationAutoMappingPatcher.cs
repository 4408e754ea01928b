/*
 * Copies the property values of incoming variation records onto the matching variation entities of
 * a product being saved. Each source variation's RecordId is turned into a code by the resolver.
 * That code is then matched case-insensitively against the target's variations, and the shared
 * base mapping routine does the actual property copying for the given language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
	public class VariationAutoMappingPatcher<TProductDto, TProduct, TVariation> : AutoMappingBasePatcher<TProductDto, ProductToSave<TProduct, TVariation>>
		where TProductDto : IProductDto
		where TProduct : ProductContent
		where TVariation : VariationContent
	{
		private readonly IVariationCodeResolver _variationCodeResolver;

		public VariationAutoMappingPatcher(IEnumerable<IPropertyValueConverter> propertyValueConverters, IVariationCodeResolver variationCodeResolver)
			: base(propertyValueConverters)
		{
			_variationCodeResolver = variationCodeResolver;
		}

		protected override void PatchItem(TransformedItem<TProductDto, ProductToSave<TProduct, TVariation>> item, string language)
		{
			// ToDictionary throws if two target variations have codes that differ only in case,
			// for example "SKU-1" and "sku-1".
			var variationLookup = item.Target.Variations.ToDictionary(v => v.Code, StringComparer.OrdinalIgnoreCase);
			foreach (var variation in item.Source.Variations)
			{
				var variationEntity = variationLookup.GetValueOrDefault(_variationCodeResolver.ResolveCode(variation.RecordId));
				// A source variation with no matching entity is skipped silently instead of
				// creating one.
				if (variationEntity == null)
				{
					continue;
				}

				var properties = variation.Properties;
				// A variation without a property collection leaves its entity untouched.
				if (properties != null)
				{
					Map(properties, variationEntity, language);
				}
			}
		}
	}
}
