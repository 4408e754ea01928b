/*
 * Declares how a variation's name is formed from its record, its product's record and a language;
 * VariationNameFormatter is registered for it.
 */
using Prinerio.Storefront.Connector.Common.Catalog;

namespace Prinerio.Storefront.Connector.Catalog
{
    public interface IVariationNameFormatter
    {
        string FormatVariationName<TVariationDto, TProductDto>(TVariationDto variation, TProductDto product, string language)
            where TVariationDto : IVariationDto
            where TProductDto : IProductDto;
    }
}
