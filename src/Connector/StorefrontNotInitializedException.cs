using System;

namespace Prinerio.Storefront.Connector
{
    /// <summary>
    /// Thrown when a job runs before the storefront has been added to the host.
    /// </summary>
    public class StorefrontNotInitializedException : Exception
    {
        public StorefrontNotInitializedException() : base("The storefront is not initialized; call AddPrinerioStorefront at start.")
        {
        }
    }
}
