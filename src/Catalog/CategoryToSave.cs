using EPiServer.Commerce.Catalog.ContentTypes;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// A category node to save, with the record ids of its parent and of itself.
    /// </summary>
    public class CategoryToSave<TCategory>
        where TCategory : NodeContent
    {
        public CategoryToSave(TCategory node, string parentCategory, string recordId)
        {
            Node = node;
            ParentCategory = parentCategory;
            RecordId = recordId;
        }

        public TCategory Node { get; }

        /// <summary>
        /// Empty for a node at the top of the catalog.
        /// </summary>
        public string ParentCategory { get; }

        public string RecordId { get; }
    }
}
