/*
 * Lists a product's variations as the child references of its ProductVariation relations, read
 * from the relation repository that is taken from ServiceLocator at construction.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Commerce.Catalog.Linking;
using EPiServer.Core;
using EPiServer.ServiceLocation;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// Finds the variations related to a product.
    /// </summary>
    public class ProductVariationFinder : IProductVariationFinder
    {
        private readonly IRelationRepository _relationRepository;

        public ProductVariationFinder()
        {
            _relationRepository = ServiceLocator.Current.GetInstance<IRelationRepository>();
        }

        public IEnumerable<ContentReference> GetVariations(ProductContent product)
        {
            // The product's content link selects the relations where it is the parent; the
            // projection is lazy and runs when the result is enumerated.
            return _relationRepository.GetChildren<ProductVariation>(product.ContentLink).Select(x => x.Child);
        }
    }
}
