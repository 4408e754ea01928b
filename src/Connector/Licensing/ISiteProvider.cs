using System.Collections.Generic;

namespace Prinerio.Storefront.Connector.Licensing
{
    /// <summary>
    /// The sites of the host and the hostnames the licence is checked against.
    /// </summary>
    public interface ISiteProvider
    {
        IEnumerable<string> GetAllSites();
        IList<string> GetAllHostnames();
    }
}
