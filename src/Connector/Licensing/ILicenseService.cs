using System.Collections.Generic;

namespace Prinerio.Storefront.Connector.Licensing
{
    /// <summary>
    /// Tells whether the licence covers the hosts the storefront runs on.
    /// </summary>
    public interface ILicenseService
    {
        bool IsLicensed(IList<string> hostnames);
    }
}
