using System.Collections.Generic;
using System.Globalization;
using EPiServer.Core;
using Prinerio.Storefront.Connector.Common.Catalog;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// Maps incoming Decimal or Number values onto properties whose storage type is FloatNumber;
    /// text is read in the invariant culture, so "1.5" is one and a half on any server.
    /// </summary>
    public class DecimalPropertyValueConverter : IPropertyValueConverter
    {
        private static readonly HashSet<PropertyType> ValidPropertyTypes = new HashSet<PropertyType> { PropertyType.Decimal, PropertyType.Number };
        public bool CanConvert(PropertyType propertyType, object value, PropertyData epiProperty)
        {
            return ValidPropertyTypes.Contains(propertyType) && epiProperty.Type == PropertyDataType.FloatNumber;
        }

        public object Convert(PropertyType propertyType, object value, PropertyData epiProperty)
        {
            return System.Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }
    }
}
