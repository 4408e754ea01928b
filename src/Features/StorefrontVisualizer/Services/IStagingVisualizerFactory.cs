/*
 * Declares the data the staging visualizer shows. It returns document and set overviews capped by
 * a count, single document or set details, search results and the known staging types.
 */
using System.Collections.Generic;
using Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Models;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Services
{
	public interface IStagingVisualizerFactory
	{
		IEnumerable<DocumentSummaryViewModel> DocumentOverview(int take);
		DocumentViewModel DocumentSummary(int id);
		IEnumerable<OverviewSetViewModel> SetOverview(int take);
		SetViewModel SetSummary(string group, int set);
		/// <summary>
		/// With no arguments, search covers every type, uses an empty query and returns at most 15
		/// results.
		/// </summary>
		IEnumerable<DocumentSummaryViewModel> Search(int? type = null, string query = "", int take = 15);
		IEnumerable<int> StagingTypes();
	}
}
