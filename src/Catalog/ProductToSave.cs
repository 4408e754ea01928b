/*
 * Carries the variations of a product to save; TProduct only types the holder. The sequence is
 * kept as passed, so a lazy one is evaluated again each time Variations is enumerated.
 */
using System.Collections.Generic;
using EPiServer.Commerce.Catalog.ContentTypes;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// A product's variations to save.
    /// </summary>
    public class ProductToSave<TProduct, TVariation>
        where TProduct : ProductContent
        where TVariation : VariationContent
    {
        public ProductToSave(IEnumerable<TVariation> variations)
        {
            Variations = variations;
        }

        public IEnumerable<TVariation> Variations { get; }
    }
}
