/*
 * One row of the latest-sets list, naming a set by Group and Set, with Documents and a MinDate to
 * MaxDate span.
 */
using System;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Models
{
    public class OverviewSetViewModel
    {
        public string Group { get; set; }
        public int Set { get; set; }
        public int Documents { get; set; }
        public DateTime MinDate { get; set; }
        public DateTime MaxDate { get; set; }
    }
}
