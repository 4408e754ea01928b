/*
 * Holds one tool's tab for the tool page: CreateViewModel copies each field from an
 * IStorefrontTool, and Headers label the columns of Rows.
 */
using System.Collections.Generic;
using Prinerio.Storefront.Connector.Tooling;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontTool.Models
{
    public class StorefrontToolPartialViewModel
    {
        public string Name { get; set; }

        public IEnumerable<Activity> Activities { get; set; }
        public IEnumerable<string> Headers { get; set; }
        public IEnumerable<Row> Rows { get; set; }
        public string Tab { get; set; }
        public string IframeUrl { get; set; }
    }
}
