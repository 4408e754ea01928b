/*
 * Exception raised when the catalog expected for a store is not found under the catalog root. It
 * provides the standard constructor set.
 */
using System;
using System.Runtime.Serialization;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    [Serializable]
    public class CatalogNotFoundException : Exception
    {
        public CatalogNotFoundException()
        {
        }

        public CatalogNotFoundException(string message) : base(message)
        {
        }

        public CatalogNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// This serialization constructor lets the exception be rebuilt from SerializationInfo, as
        /// the Serializable attribute expects.
        /// </summary>
        protected CatalogNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
