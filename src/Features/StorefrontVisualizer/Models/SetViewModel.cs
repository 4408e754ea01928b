/*
 * Model for the Set page, as returned by SetSummary for the group and set named in the request.
 */
using System.Collections.Generic;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Models
{
    public class SetViewModel
    {
        public string Group { get; set; }
        public int Set { get; set; }
        public IEnumerable<SetRecordViewModel> Records { get; set; }
    }
}
