/*
 * Builds the progress log lines written around saving and deleting catalog content, in the form
 * Saving <type> "<name>" (<content link>). The type is the content's runtime type, not the
 * declared one.
 */
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    /// <summary>
    /// The progress log lines of the writers.
    /// </summary>
    public class LogMessageBuilder : ILogMessageBuilder
    {
        public string Save(CatalogContentBase content)
        {
            return $"Saving {content.GetType().Name} \"{content.Name}\" ({content.ContentLink})";
        }

        public string Done(CatalogContentBase content)
        {
            return $"Done {content.GetType().Name} \"{content.Name}\" ({content.ContentLink})";
        }

        public string Delete(CatalogContentBase content)
        {
            return $"Deleting {content.GetType().Name} \"{content.Name}\" ({content.ContentLink})";
        }

        /// <summary>
        /// Used when only a reference is at hand: the type name comes from T, and no content name
        /// is shown.
        /// </summary>
        public string Delete<T>(ContentReference contentReference) where T : CatalogContentBase
        {
            return $"Deleting {typeof(T).Name} ({contentReference})";
        }
    }
}
