// Stand-in for the licence service, which can't be reached here: it refuses every host, always.
using System.Collections.Generic;
using Prinerio.Storefront.Connector.Licensing;

namespace Prinerio.Storefront.Hosting
{
    public class RefusingLicenseService : ILicenseService
    {
        public bool IsLicensed(IList<string> hostnames)
        {
            return false;
        }
    }
}
