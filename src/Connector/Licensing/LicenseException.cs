/*
 * An exception that carries only a message, with no inner exception.
 */
using System;

namespace Prinerio.Storefront.Connector.Licensing
{
    public class LicenseException : Exception
    {
        public LicenseException(string message) : base(message)
        {
        }
    }
}
