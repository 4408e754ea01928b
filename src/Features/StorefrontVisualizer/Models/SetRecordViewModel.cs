/*
 * One entry in SetViewModel's Records: a staging Type number, Documents text, and a MinDate to
 * MaxDate span.
 */
using System;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Models
{
    public class SetRecordViewModel
    {
        public int Type { get; set; }
        public string Documents { get; set; }
        public DateTime MinDate { get; set; }
        public DateTime MaxDate { get; set; }
    }
}
