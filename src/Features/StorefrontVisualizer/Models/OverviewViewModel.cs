/*
 * Model for the Index page: LatestDocuments and LatestSets each hold what the factory returns when
 * asked for 15.
 */
using System.Collections.Generic;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Models
{
    public class OverviewViewModel
    {
        public IEnumerable<DocumentSummaryViewModel> LatestDocuments { get; set; }
        public IEnumerable<OverviewSetViewModel> LatestSets { get; set; }
    }
}
