/*
 * Specializes media deletion for variations. The deletion record's parent id is run through the
 * variation code resolver, so the deletion targets the variation with that resolved code.
 */
using Prinerio.Storefront.Connector.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Settings;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
	public class VariationMediaDeletionTransformer<TEntryMediaDto, TVariation, TMedia> : MediaDeletionTransformer<TEntryMediaDto, TVariation, TMedia>
		where TEntryMediaDto : IMediaDeletionDto
		where TVariation : VariationContent
		where TMedia : MediaData, IMediaItem
	{
		private readonly IVariationCodeResolver _variationCodeResolver;

		public VariationMediaDeletionTransformer(IPipelineSettings pipelineSettings, IVariationCodeResolver variationCodeResolver)
			: base(pipelineSettings)
		{
			_variationCodeResolver = variationCodeResolver;
		}

		/// <summary>
		/// The parent is identified by the resolved code, not by the raw ParentRecordId, which
		/// keeps it in line with how the patchers match variations.
		/// </summary>
		protected override string ResolveParentCode(TEntryMediaDto mediaDeletion) => _variationCodeResolver.ResolveCode(mediaDeletion.ParentRecordId);
	}
}
