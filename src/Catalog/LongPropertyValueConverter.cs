using System.Collections.Generic;
using System.Globalization;
using EPiServer.Core;
using Prinerio.Storefront.Connector.Common.Catalog;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// Maps incoming Long values onto properties whose storage type is Number; text is read in the
    /// invariant culture.
    /// </summary>
    public class LongPropertyValueConverter : IPropertyValueConverter
    {
        private static readonly HashSet<PropertyType> ValidPropertyTypes = new HashSet<PropertyType> { PropertyType.Long };
        public bool CanConvert(PropertyType propertyType, object value, PropertyData epiProperty)
        {
            return ValidPropertyTypes.Contains(propertyType) && epiProperty.Type == PropertyDataType.Number;
        }

        public object Convert(PropertyType propertyType, object value, PropertyData epiProperty)
        {
            return System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }
    }
}
