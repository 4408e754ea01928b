/*
 * Runs the catalog import stages against the content repository from a per-test service provider,
 * set as the global ServiceLocator. The stages are resolved from a child of the static
 * StorefrontInit.Container that holds the module registrations. Each test feeds small DTO
 * implementations through transformers, patchers, a writer or a loader, then checks the stored
 * content. The stages share the repository and one profiling item rather than passing state to
 * each other directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using EPiServer.DataAccess;
using EPiServer.Security;
using EPiServer.ServiceLocation;
using Mediachase.Commerce.Catalog;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Prinerio.Storefront.Connector.Bootstrapper;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Diagnostics;
using Prinerio.Storefront.Connector.Opti.Catalog;
using Prinerio.Storefront.Example;
using StructureMap;
using Xunit;

namespace Prinerio.Storefront.Connector.Opti.Tests
{
    public partial class CatalogPipelineTests
    {
        public class Store : IStoreDto
        {
            public string RecordId { get; set; }
        }

        /// <summary>
        /// Holds one value per language, and Get returns null for a language with no entry. That is
        /// how a property given only in another language reaches a node as no value.
        /// </summary>
        public class Value : IPropertyValue
        {
            public Dictionary<string, object> ByLanguage { get; } = new Dictionary<string, object>();
            public object Get(string language) => ByLanguage.GetValueOrDefault(language);
        }

        public class Property : IPropertyDto
        {
            /// <summary>
            /// Each property carries a value in a single language. The same KeyName can appear
            /// twice with a different PropertyType, which lets a test see which typed value the
            /// mapper keeps.
            /// </summary>
            public Property(string keyName, PropertyType type, string language, object value)
            {
                KeyName = keyName;
                PropertyType = type;
                Value.ByLanguage[language] = value;
            }

            public string KeyName { get; }
            public PropertyType PropertyType { get; }
            public Value Value { get; } = new Value();
            /// <summary>
            /// The explicit implementation lets the constructor fill the concrete ByLanguage
            /// dictionary, while callers through the interface see only IPropertyValue.
            /// </summary>
            IPropertyValue IPropertyDto.Value => Value;
        }

        /// <summary>
        /// Implements both the node and the deletion DTO interfaces, so one type feeds
        /// CategoryTransformer and CategoryNodeDeletionTransformer.
        /// </summary>
        public class Category : ICategoryNodeDto, ICategoryNodeDeletionDto
        {
            public string RecordId { get; set; }
            public string Name { get; set; }
            public string ParentCategory { get; set; }
            public IEnumerable<IPropertyDto> Properties { get; set; }
        }

        public class Variation : IVariationDto
        {
            public string RecordId { get; set; }
            public IEnumerable<IPropertyDto> Properties { get; set; }
        }

        public class Product : IProductDto
        {
            public string Name { get; set; }
            public IEnumerable<IVariationDto> Variations { get; set; }
        }

        /// <summary>
        /// Rank and Description are the auto-mapping targets. Rank is an int, so only an
        /// integer-typed value can land there.
        /// </summary>
        public class FashionNode : NodeContent
        {
            public int Rank { get; set; }
            public string Description { get; set; }
        }

        public class FashionVariation : VariationContent
        {
            public string Color { get; set; }
        }

        private readonly IContainer _module;
        private readonly IContentRepository _repository;
        /// <summary>
        /// Shared by every stage within a test, so Steps counts all of them together.
        /// </summary>
        private readonly ProfilingItem _profiling = new ProfilingItem("test");

        /// <summary>
        /// xUnit runs this before every test, so each test gets a new provider as the global
        /// ServiceLocator. The store is Shop, the default language is en, and the catalog languages
        /// are en and sv.
        /// </summary>
        public CatalogPipelineTests()
        {
            var services = new ServiceCollection();
            services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Storefront:StoreId"] = "Shop",
                ["Storefront:DefaultLanguage"] = "en",
                ["Storefront:Languages:0"] = "en",
                ["Storefront:Languages:1"] = "sv"
            }).Build());
            services.AddOptimizelyStandIn();
            services.AddPrinerioStorefront(new ExampleBootstrapper());
            ServiceLocator.SetServiceProvider(services.BuildServiceProvider());
            _repository = ServiceLocator.Current.GetInstance<IContentRepository>();

            // A child container keeps the registrations below out of the static
            // StorefrontInit.Container.
            _module = StorefrontInit.Container.CreateChildContainer();
            _module.Configure(c =>
            {
                new ProjectDependencyRegistration().RegisterDependenciesInModuleContainer(new RegistrationContext(c));
                // A site's own node type gets its lookup from the site, as the bootstrapper scan does.
                c.For<IExistingCategoryLookup<FashionNode>>().Use<ExistingCategoryLookup<FashionNode>>();
            });
        }

        /// <summary>
        /// Publishes with AccessLevel.NoAccess so no access level is required. It returns the same
        /// instance, whose ContentLink the tests then compare against.
        /// </summary>
        private T Save<T>(T content, ContentReference parent) where T : IContent
        {
            content.ParentLink = parent;
            _repository.Save(content, SaveAction.Publish, AccessLevel.NoAccess);
            return content;
        }

        private CatalogContent SaveCatalog() => Save(new CatalogContent { Name = "Shop" }, ServiceLocator.Current.GetInstance<ReferenceConverter>().GetRootLink());

        [Fact]
        public void CatalogIsReusedIgnoringCaseOrCreatedThenPatchedAndWritten()
        {
            // This catalog's name differs from the store id only in case, and its languages are EN
            // and de. That lets the test check that name matching ignores case and that languages
            // follow the configuration.
            var existing = Save(new CatalogContent { Name = "SHOP", CatalogLanguages = { "EN", "de" } }, ServiceLocator.Current.GetInstance<ReferenceConverter>().GetRootLink());
            var context = new ImportContext("en");

            var transformed = _module.GetInstance<CatalogTransformer<Store, CatalogContent>>().Transform(context, new[] { new Store { RecordId = "shop" }, new Store { RecordId = "Outlet" } }, _profiling);
            var patched = _module.GetInstance<CatalogLocalePatcher<Store, CatalogContent>>().Patch(context, transformed, _profiling);
            // Each stage consumes the previous stage's items, and Target is the saved catalog.
            var written = _module.GetInstance<CatalogWriter<Store, CatalogContent>>().Write(context, patched, _profiling).Select(x => x.Target).ToList();

            // shop matched SHOP, so the first item reuses the existing catalog. Outlet had no
            // match and was created with SEK, kgs and the default language en.
            Assert.Equal(existing.ContentLink, written[0].ContentLink);
            Assert.Equal("Outlet", written[1].Name);
            var stored = _repository.Get<CatalogContent>(written[1].ContentLink);
            Assert.Equal(new object[] { "SEK", "kgs", "en" }, new object[] { stored.DefaultCurrency, stored.WeightBase, stored.DefaultLanguage });
            // de is dropped and sv added, while EN keeps its stored casing because it already
            // matched the configured en.
            Assert.Equal(new[] { "EN", "sv" }, _repository.Get<CatalogContent>(existing.ContentLink).CatalogLanguages);
            // Six steps: two stores through each of three stages.
            Assert.Equal(6, _profiling.Steps);
        }

        [Fact]
        public void CategoryNodesAreTransformedMappedLoadedAndDeleted()
        {
            var catalog = SaveCatalog();
            // The stored code is lower case while the DTO record id is SHIRTS, so lookup by code
            // has to ignore case.
            var existing = Save(new FashionNode { Code = "shirts", Name = "Old" }, catalog.ContentLink);
            var categories = new[]
            {
                new Category { RecordId = "SHIRTS", Name = "Skjortor", Properties = new IPropertyDto[]
                {
                    new Property("Rank", PropertyType.Text, "sv", "7"),
                    new Property("Rank", PropertyType.Integer, "sv", "3"),
                    new Property("Missing", PropertyType.Text, "sv", "x"),
                    new Property("Description", PropertyType.Text, "en", "only english")
                } },
                new Category { RecordId = "pants", Name = "Byxor", ParentCategory = "SHIRTS" }
            };
            // The import language is sv, so the Description given only in en resolves to null.
            var context = new ImportContext("sv");

            var transformed = _module.GetInstance<CategoryTransformer<Category, FashionNode>>().Transform(context, categories, _profiling);
            var nodes = _module.GetInstance<CategoryNodeAutoMappingPatcher<Category, FashionNode>>().Patch(context, transformed, _profiling).Select(x => x.Target).ToList();

            // The name stays Old on an existing node. Of the two Rank values, only the
            // Integer-typed 3 fits the int property. The Text value 7 and the unknown Missing are
            // skipped without error.
            Assert.Equal(("Old", 3, null), (nodes[0].Node.Name, nodes[0].Node.Rank, nodes[0].Node.Description));
            Assert.Equal(existing.ContentLink, nodes[0].Node.ContentLink);
            // A new node takes its code from RecordId and its name from Name, and the parent stays
            // the raw record id SHIRTS.
            Assert.Equal(("pants", "Byxor", "SHIRTS"), (nodes[1].Node.Code, nodes[1].Node.Name, nodes[1].ParentCategory));

            var child = Save(nodes[1].Node, existing.ContentLink);
            var loader = _module.GetInstance<ICategoryLoader<NodeContent>>();
            var selector = new LanguageSelectorFactory().Create("en");
            // The default order lists the parent first, and ChildrenBeforeParent reverses it.
            Assert.Equal(new[] { "shirts", "pants" }, loader.LoadAll(selector).Select(x => x.Code));
            Assert.Equal(new[] { "pants", "shirts" }, loader.LoadAll(selector, SortOrder.ChildrenBeforeParent).Select(x => x.Code));

            // The unknown record yields no item, and Pants matches the saved pants node ignoring
            // case, so the only deletion target is that child.
            var deletions = _module.GetInstance<CategoryNodeDeletionTransformer<Category, NodeContent>>()
                .Transform(context, new[] { new Category { RecordId = "unknown" }, new Category { RecordId = "Pants" } }, _profiling);
            Assert.Equal(new[] { child.ContentLink }, deletions.Select(x => x.Target));
        }

        [Fact]
        public void CategoryLoaderNeedsTheStoresCatalog()
        {
            // No catalog was saved in this test's provider. ToList makes the sequence run, so the
            // exception is seen even if LoadAll defers its work.
            Assert.Throws<CatalogNotFoundException>(() => _module.GetInstance<ICategoryLoader<NodeContent>>().LoadAll(new LanguageSelectorFactory().Create("en")).ToList());
        }

        [Fact]
        public void VariationsArePatchedByCodeAndNamedInTheDefaultLanguage()
        {
            var red = new FashionVariation { Code = "V-RED" };
            var product = new Product
            {
                Name = "Shirt",
                Variations = new IVariationDto[]
                {
                    new Variation { RecordId = "v-red", Properties = new[] { new Property("Color", PropertyType.Text, "en", "Red") } },
                    new Variation { RecordId = "v-blue", Properties = new[] { new Property("Color", PropertyType.Text, "en", "Blue") } }
                }
            };
            // ProductToSave holds only the existing red variation, so v-blue has nothing to patch.
            var item = new[] { new TransformedItem<Product, ProductToSave<ProductContent, FashionVariation>>(product, new ProductToSave<ProductContent, FashionVariation>(new[] { red })) };
            var context = new ImportContext("sv");

            // Mapping runs in en, the language the Color values are stored in. Variations match by
            // code ignoring case, so v-red pairs with V-RED.
            var mapped = _module.GetInstance<VariationAutoMappingPatcher<Product, ProductContent, FashionVariation>>().Patch(new ImportContext("en"), item, _profiling);
            // ToList makes the patcher run, though its items are not used. The import language is
            // sv, yet the name is built from the en Color value.
            _module.GetInstance<VariationNamePatcher<Product, ProductContent, FashionVariation>>().Patch(context, mapped, _profiling).ToList();

            // DisplayName is the product name with the variation's Color in parentheses.
            Assert.Equal(("Red", "Shirt (Red)"), (red.Color, red.DisplayName));
        }
    }
}
