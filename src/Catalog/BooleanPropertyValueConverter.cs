/*
 * Converts an incoming value to a boolean for an EPiServer property whose data type is Boolean,
 * when the source property is typed Boolean or Integer. Values whose text parses as a whole number
 * go through integer conversion first.
 */
using System.Collections.Generic;
using System.Globalization;
using EPiServer.Core;
using Prinerio.Storefront.Connector.Common.Catalog;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    public class BooleanPropertyValueConverter : IPropertyValueConverter
    {
        private static readonly HashSet<PropertyType> ValidPropertyTypes = new HashSet<PropertyType> { PropertyType.Boolean, PropertyType.Integer };
        public bool CanConvert(PropertyType propertyType, object value, PropertyData epiProperty)
        {
            return ValidPropertyTypes.Contains(propertyType) && epiProperty.Type == PropertyDataType.Boolean;
        }

        public object Convert(PropertyType propertyType, object value, PropertyData epiProperty)
        {
            int i;
            // A value whose text parses as an integer maps nonzero to true and zero to false, so
            // "2" gives true. Any other value, such as "True", goes to Convert.ToBoolean, which
            // throws on text it cannot read.
            if (int.TryParse(value.ToString(), out i))
            {
                return System.Convert.ToBoolean(i, CultureInfo.InvariantCulture);
            }
            return System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }
    }
}
