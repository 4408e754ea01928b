/*
 * Copies imported property values onto content. Patch lazily runs the subclass's PatchItem on each
 * transformed item with the import language, and wraps each call in a profiling step. Subclasses
 * call Map to set a ContentData target's properties through the first converter that accepts each
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Diagnostics;
using EPiServer.Core;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
	public abstract class AutoMappingBasePatcher<TSource, TTarget> : IPatcher<TSource, TTarget>
	{
		/// <summary>
		/// Copied once into an array, so the converter order stays fixed and decides which
		/// converter Map picks.
		/// </summary>
		public readonly IReadOnlyCollection<IPropertyValueConverter> PropertyValueConverters;

		protected AutoMappingBasePatcher(IEnumerable<IPropertyValueConverter> propertyValueConverters)
		{
			PropertyValueConverters = propertyValueConverters.ToArray();
		}

		/// <summary>
		/// Because this is an iterator, the null check and each patch run only when the result is
		/// enumerated, one item at a time.
		/// </summary>
		public IEnumerable<TransformedItem<TSource, TTarget>> Patch(ImportContext context, IEnumerable<TransformedItem<TSource, TTarget>> transformedItems, IRuntimeProfilingItem profilingItem)
		{
			if (transformedItems == null)
			{
				throw new ArgumentNullException(nameof(transformedItems));
			}

			foreach (var item in transformedItems)
			{
				yield return profilingItem.MonitorStep(() =>
				{
					PatchItem(item, context.Language);
					return item;
				});
			}
		}

		protected abstract void PatchItem(TransformedItem<TSource, TTarget> item, string language);

		/// <summary>
		/// A property is skipped, leaving the target unchanged, when the target has no property by
		/// that key, its value for the language is null, or no converter accepts it.
		/// </summary>
		protected void Map(IEnumerable<IPropertyDto> properties, ContentData target, string language)
		{
			foreach (var property in properties)
			{
				var epiProperty = target.Property[property.KeyName];
				if (epiProperty == null)
				{
					continue;
				}

				var valueToConvert = property.Value.Get(language);

                if (valueToConvert == null)
                {
                    continue;
                }

                var valueConverter = PropertyValueConverters.FirstOrDefault(x => x.CanConvert(property.PropertyType, valueToConvert, epiProperty));

                if (valueConverter == null)
                {
                    continue;
                }

                var propertyValue = valueConverter.Convert(property.PropertyType, valueToConvert, epiProperty);

                target.SetValue(epiProperty.Name, propertyValue);
			}
		}
	}
}
