/*
 * Pairs a document summary with its Data re-serialized as indented JSON for the Document page.
 */
namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Models
{
    public class DocumentWrapperViewModel
    {
        public DocumentViewModel DocumentViewModel { get; set; }
        public string Json { get; set; }
    }
}
