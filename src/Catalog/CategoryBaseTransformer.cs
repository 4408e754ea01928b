/*
 * Base for transformers that build category nodes from DTOs. Initialize(language) must run first:
 * it creates the language selector and finds the store's catalog among the root's children by the
 * catalog code resolved from the store id. TransformCategory then resolves the category code from
 * the record id. It clones the existing node in that language, or creates a new one under the
 * catalog, sets the name when the rules allow, and wraps the node with its parent code and record
 * id.
 */
using System;
using System.Linq;
using EPiServer;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using Mediachase.Commerce.Catalog;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Settings;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    public abstract class CategoryBaseTransformer<TCategoryNodeDto, TCategory>
        where TCategoryNodeDto : ICategoryNodeDto
        where TCategory : NodeContent, new()
    {
        private readonly ReferenceConverter _referenceConverter;
        private readonly IContentRepository _contentRepository;
        private readonly IExistingCategoryLookup<TCategory> _existingContentLookup;
        private readonly ICategoryCodeResolver _categoryCodeResolver;
        private readonly LanguageSelectorFactory _languageSelectorFactory;
        private readonly IChannelConfiguration _channelConfiguration;
        private readonly ICatalogCodeResolver _catalogCodeResolver;
        private readonly ILanguageInformation _languageInformation;
        /// <summary>
        /// Set by Initialize and read by TransformCategory. Calling TransformCategory before
        /// Initialize leaves both fields null.
        /// </summary>
        private ILanguageSelector _languageSelector;
        private CatalogContent _catalog;

        protected CategoryBaseTransformer(
            ICategoryCodeResolver categoryCodeResolver,
            IChannelConfiguration channelConfiguration,
            ICatalogCodeResolver catalogCodeResolver,
            ILanguageInformation languageInformation,
            IExistingCategoryLookup<TCategory> existingContentLookup)
        {
            _referenceConverter = ServiceLocator.Current.GetInstance<ReferenceConverter>();
            _contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();
            _languageSelectorFactory = ServiceLocator.Current.GetInstance<LanguageSelectorFactory>();
            _existingContentLookup = existingContentLookup;
            _categoryCodeResolver = categoryCodeResolver;
            _channelConfiguration = channelConfiguration;
            _catalogCodeResolver = catalogCodeResolver;
            _languageInformation = languageInformation;
        }

        protected CategoryToSave<TCategory> TransformCategory(string language, TCategoryNodeDto category)
        {
            var code = _categoryCodeResolver.ResolveCode(category.RecordId);

            var existingContent = _existingContentLookup.GetExistingOrNull(language, code);
            TCategory node;
            if (existingContent != null)
            {
                // Loaded content is read-only, so a writable clone is made before any change.
                node = (TCategory)existingContent.CreateWritableClone();
            }
            else
            {
                // A new node is created under the catalog found by Initialize, in the selector's
                // language rather than the language argument.
                node = _contentRepository.GetDefault<TCategory>(_catalog.ContentLink, _languageSelector.Language);

                node.Code = code;
            }

            // The name is overwritten only when it is empty or when the language equals the
            // default, compared case-sensitively. Example: with default "en", an existing "sv"
            // node named "Skor" keeps its name, while an "en" node takes category.Name.
            if (string.IsNullOrEmpty(node.Name) || language.Equals(_languageInformation.DefaultLanguage))
            {
                node.Name = category.Name;
            }

            // A null parent category becomes an empty string.
            return new CategoryToSave<TCategory>(node, category.ParentCategory ?? string.Empty, category.RecordId);
        }

        protected void Initialize(string language)
        {
            _languageSelector = _languageSelectorFactory.Create(language);
            var rootLink = _referenceConverter.GetRootLink();

            // A catalog matches only if its name equals the resolved code exactly,
            // case-sensitively. The first match wins, and no match throws.
            _catalog = _contentRepository
                .GetChildren<CatalogContent>(rootLink, _languageSelector.Language)
                .FirstOrDefault(x => x.Name.Equals(_catalogCodeResolver.ResolveCode(_channelConfiguration.StoreId)))
                ?? throw new Exception($"Category base transformer failed, missing catalog {_channelConfiguration.StoreId}.");
        }
    }
}
