/*
 * Supplies this connector's StructureMap registrations for the module container; the
 * global-container hook is empty. Both methods are virtual, so a derived class can add to or
 * replace these registrations.
 */
using Prinerio.Storefront.Connector.Bootstrapper;
using Prinerio.Storefront.Connector.Common;
using Prinerio.Storefront.Connector.Opti.Catalog;
using Prinerio.Storefront.Connector.Opti.Features;
using Prinerio.Storefront.Connector.Opti.Features.StorefrontTool.Services;
using Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Services;
using Prinerio.Storefront.Connector.Tooling;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using StructureMap;

namespace Prinerio.Storefront.Connector.Opti
{
    public class ProjectDependencyRegistration : IProjectDependencyRegistration
    {
        public virtual void RegisterDependenciesInGlobalContainer(ConfigurationExpression configuration)
        {
        }

        public virtual void RegisterDependenciesInModuleContainer(RegistrationContext context)
        {
            // Each repeated Use on the same interface adds another instance. StructureMap makes
            // the last one added, LongPropertyValueConverter, the default for single resolution,
            // while GetAllInstances returns all six, so the order matters only when one converter
            // is resolved.
            context.ConfigurationExpression.For<IPropertyValueConverter>().Use<BooleanPropertyValueConverter>();
            context.ConfigurationExpression.For<IPropertyValueConverter>().Use<DateTimePropertyValueConverter>();
            context.ConfigurationExpression.For<IPropertyValueConverter>().Use<DecimalPropertyValueConverter>();
            context.ConfigurationExpression.For<IPropertyValueConverter>().Use<IntegerPropertyValueConverter>();
            context.ConfigurationExpression.For<IPropertyValueConverter>().Use<TextPropertyValueConverter>();
            context.ConfigurationExpression.For<IPropertyValueConverter>().Use<LongPropertyValueConverter>();

            // The generic interfaces are registered only in their forms closed over NodeContent
            // and ContentFolder, so other type arguments get nothing from these lines.
            context.ConfigurationExpression.For(typeof(ICategoryLoader<NodeContent>)).Use(typeof(CategoryLoader<NodeContent>));

            context.ConfigurationExpression.For(typeof(IContentFolderLoader<ContentFolder>)).Use(typeof(ContentFolderLoader<ContentFolder>));
            context.ConfigurationExpression.For(typeof(IMediaHierarchyService)).Use(typeof(MediaHierarchyService));
            context.ConfigurationExpression.For(typeof(IExistingCategoryLookup<NodeContent>)).Use(typeof(ExistingCategoryLookup<NodeContent>));

            context.ConfigurationExpression.For<IProductVariationFinder>().Use<ProductVariationFinder>();
        }
    }
}
