/*
 * Holds a message and an error text as the result of a tool action.
 */
namespace Prinerio.Storefront.Connector.Tooling
{
    public class ActivityResult
    {
        public string Message { get; set; }
        public string Error { get; set; }
    }
}
