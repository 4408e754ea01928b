/*
 * Specializes the generic media transformer for variations. It passes the hashing, storage,
 * hierarchy, settings and downloader collaborators straight to the base class, and it names an
 * entry by the variation's own Code.
 */
using System.Collections.Generic;
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Settings;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
	public class VariationMediaTransformer<TEntryMediaDto, TVariation, TMedia> : MediaTransformer<TEntryMediaDto, TVariation, TMedia>
		where TEntryMediaDto : IEntryMediaDto
		where TVariation : VariationContent
		where TMedia : MediaData, IMediaItem
	{
		private readonly IVariationCodeResolver _variationCodeResolver;

		public VariationMediaTransformer(IContentIdentifierHasher contentIdentifierHasher, IMediaStorage mediaStorage, IMediaHierarchyService mediaHierarchyService,
			IPipelineSettings pipelineSettings, IEnumerable<IMediaDownloader> mediaDownloaders, IVariationCodeResolver variationCodeResolver)
			: base(contentIdentifierHasher, mediaStorage, mediaHierarchyService, pipelineSettings, mediaDownloaders)
		{
			_variationCodeResolver = variationCodeResolver;
		}

		/// <summary>
		/// The code comes from the entity itself, not from an incoming record id.
		/// </summary>
		protected override string ResolveCode(TVariation entry) => entry.Code;
	}
}
