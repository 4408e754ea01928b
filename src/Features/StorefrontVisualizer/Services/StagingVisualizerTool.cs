/*
 * Describes the staging visualizer as a storefront tool on the Visualizer tab. It returns empty
 * headers, rows and activities. Instead, IframeUrl points at the visualizer's Index page, which
 * supplies the tab's content.
 */
using System.Collections.Generic;
using System.Linq;
using Prinerio.Storefront.Connector.Tooling;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Services
{
    public class StagingVisualizerTool : IStorefrontTool
    {
        /// <summary>
        /// Orders the tabs of the tool page; the lowest priority comes first.
        /// </summary>
        public int Priority => 10;

        public string Name => "Staging visualizer";

        public IEnumerable<string> Headers()
        {
            return Enumerable.Empty<string>();
        }

        public IEnumerable<Row> Rows()
        {
            return Enumerable.Empty<Row>();
        }

        public IEnumerable<Activity> Activities()
        {
            return Enumerable.Empty<Activity>();
        }

        public string Tab { get; } = "Visualizer";

        public string IframeUrl { get; } = "/StorefrontVisualizer/Index";
    }
}
