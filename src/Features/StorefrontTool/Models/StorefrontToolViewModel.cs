/*
 * Model for the whole tool page: the tabs in priority order, the selected Tab, and the Message and
 * Error of the last activity run.
 */
using System.Collections.Generic;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontTool.Models
{
    public class StorefrontToolViewModel
    {
        public List<StorefrontToolPartialViewModel> ViewModels { get; set; }
        public string Message { get; set; }
        public string Error { get; set; }
        public string Tab { get; set; }
    }
}
