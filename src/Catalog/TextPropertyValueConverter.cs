/*
 * Converts incoming text, long text, number and XHTML values into culture-invariant strings. It
 * does this only when the target property stores a String or LongString. For example, a Number
 * value of 1.5 is written as "1.5" even under a culture that uses a comma as the decimal
 * separator.
 */
using Prinerio.Storefront.Connector.Common.Catalog;
using EPiServer.Core;
using System.Collections.Generic;
using System.Globalization;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
	public class TextPropertyValueConverter : IPropertyValueConverter
	{
		private static readonly HashSet<PropertyType> ValidPropertyTypes = new HashSet<PropertyType>
		{
			PropertyType.Text,
			PropertyType.LongText,
			PropertyType.Number,
			PropertyType.XhtmlString
		};

		private static readonly HashSet<PropertyDataType> ValidDataTypes = new HashSet<PropertyDataType>
		{
			PropertyDataType.String,
			PropertyDataType.LongString
		};

		public bool CanConvert(PropertyType propertyType, object value, PropertyData epiProperty)
		{
			// Both checks must pass, and epiProperty must not be null because its Type is read
			// directly.
			return ValidPropertyTypes.Contains(propertyType) && ValidDataTypes.Contains(epiProperty.Type);
		}

		public object Convert(PropertyType propertyType, object value, PropertyData epiProperty)
		{
			// Null passes through unchanged, so the target property is cleared rather than set to
			// an empty string.
			if (value == null)
			{
				return null;
			}

			return System.Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
