using System.Collections.Generic;

namespace Prinerio.Storefront.Connector.Tooling
{
    /// <summary>
    /// One tab of the tools page: a table of rows and the activities an admin can run.
    /// </summary>
    public interface IStorefrontTool
    {
        string Name { get; }
        int Priority { get; }
        string Tab { get; }
        string IframeUrl { get; }
        IEnumerable<string> Headers();
        IEnumerable<Row> Rows();
        IEnumerable<Activity> Activities();
    }
}
