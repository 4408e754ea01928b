/*
 * Copies a category DTO's loose properties onto the target node through the shared auto-mapping
 * and the injected value converters, in the given language.
 */
using System.Collections.Generic;
using EPiServer.Commerce.Catalog.ContentTypes;
using Prinerio.Storefront.Connector.Common.Catalog;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    public class CategoryNodeAutoMappingPatcher<TCategoryNodeDto, TCategory> : AutoMappingBasePatcher<TCategoryNodeDto, CategoryToSave<TCategory>>
        where TCategoryNodeDto : ICategoryNodeDto
        where TCategory : NodeContent
    {
        public CategoryNodeAutoMappingPatcher(IEnumerable<IPropertyValueConverter> propertyValueConverters) : base(propertyValueConverters)
        {
        }

        protected override void PatchItem(TransformedItem<TCategoryNodeDto, CategoryToSave<TCategory>> item, string language)
        {
            var properties = item.Source.Properties;
            // A DTO without a property collection leaves the node unchanged.
            if (properties == null) return;

            Map(properties, item.Target.Node, language);
        }
    }
}
