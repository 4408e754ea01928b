using System.Collections.Generic;
using System.Globalization;
using EPiServer.Core;
using Prinerio.Storefront.Connector.Common.Catalog;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// Maps incoming Date values onto properties whose storage type is Date; text is read in the
    /// invariant culture.
    /// </summary>
    public class DateTimePropertyValueConverter : IPropertyValueConverter
    {
        private static readonly HashSet<PropertyType> ValidPropertyTypes = new HashSet<PropertyType> { PropertyType.Date };
        public bool CanConvert(PropertyType propertyType, object value, PropertyData epiProperty)
        {
            return ValidPropertyTypes.Contains(propertyType) && epiProperty.Type == PropertyDataType.Date;
        }

        public object Convert(PropertyType propertyType, object value, PropertyData epiProperty)
        {
            return System.Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }
    }
}
