/*
 * Fields posted to Search; Type is nullable, and PagingSize starts at 25 in the view component.
 */
namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Models
{
    public class SearchFormModel
    {
        public int? Type { get; set; }
        public string Query { get; set; }
        public int PagingSize { get; set; }
    }
}
