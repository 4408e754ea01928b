using System.Linq;
using Prinerio.Storefront.Connector.Common.Catalog;

namespace Prinerio.Storefront.Connector.Catalog
{
    /// <summary>
    /// Names a variation after its product, followed by the variation's property values in the
    /// language, for example "Shirt (Red, XL)".
    /// </summary>
    public class VariationNameFormatter : IVariationNameFormatter
    {
        public string FormatVariationName<TVariationDto, TProductDto>(TVariationDto variation, TProductDto product, string language)
            where TVariationDto : IVariationDto
            where TProductDto : IProductDto
        {
            var values = (variation.Properties ?? Enumerable.Empty<IPropertyDto>())
                .Select(x => x.Value.Get(language))
                .Where(x => x != null)
                .ToArray();

            return values.Length == 0 ? product.Name : $"{product.Name} ({string.Join(", ", values)})";
        }
    }
}
