// Stand-in for the Optimizely Commerce catalog API: catalog content types, the catalog root, product-variation relations.
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;

namespace EPiServer.Commerce.Catalog.ContentTypes
{
    public abstract class CatalogContentBase : ContentBase
    {
    }

    public class CatalogContent : CatalogContentBase
    {
        public string DefaultCurrency { get; set; }
        public string DefaultLanguage { get; set; }
        public string WeightBase { get; set; }
        public IList<string> CatalogLanguages { get; set; } = new List<string>();

        public override object CreateWritableClone()
        {
            var clone = (CatalogContent)base.CreateWritableClone();
            clone.CatalogLanguages = CatalogLanguages.ToList();
            return clone;
        }
    }

    public class NodeContent : CatalogContentBase
    {
        public string Code { get; set; }
    }

    public abstract class EntryContentBase : CatalogContentBase
    {
        public string Code { get; set; }
        public string DisplayName { get; set; }
    }

    public class ProductContent : EntryContentBase
    {
    }

    public class VariationContent : EntryContentBase
    {
    }
}

namespace EPiServer.Commerce.Catalog.Linking
{
    public class ProductVariation
    {
        public ContentReference Parent { get; set; }
        public ContentReference Child { get; set; }
    }

    public interface IRelationRepository
    {
        IEnumerable<T> GetChildren<T>(ContentReference parentLink) where T : ProductVariation;
        void UpdateRelation(ProductVariation relation);
    }

    public class InMemoryRelationRepository : IRelationRepository
    {
        private readonly List<ProductVariation> _relations = new List<ProductVariation>();

        public IEnumerable<T> GetChildren<T>(ContentReference parentLink) where T : ProductVariation
        {
            lock (_relations)
            {
                return _relations.Where(x => x.Parent.Equals(parentLink)).OfType<T>().ToList();
            }
        }

        public void UpdateRelation(ProductVariation relation)
        {
            lock (_relations)
            {
                // In this stub, UpdateRelation always appends, so saving the same parent and child
                // twice lists the child twice. Optimizely Commerce updates an existing relation
                // instead.
                _relations.Add(relation);
            }
        }
    }
}

namespace Mediachase.Commerce.Catalog
{
    public class ReferenceConverter
    {
        private static readonly ContentReference RootLink = new ContentReference(1);

        public ContentReference GetRootLink() => RootLink;
    }
}
