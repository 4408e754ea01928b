/*
 * Model for the search page; DocumentSummaryViewModels stays null on the first render and holds a
 * list after a posted search.
 */
using System.Collections.Generic;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Models
{
    public class SearchViewModel
    {
        public SearchFormModel FormModel { get; set; }
        public List<DocumentSummaryViewModel> DocumentSummaryViewModels { get; set; }
        public Dictionary<int, string> StagingTypes { get; set; }
    }
}
