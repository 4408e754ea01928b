using log4net;

namespace Prinerio.Storefront.Connector.Logging
{
    public interface IStorefrontLoggerFactory
    {
        /// <summary>
        /// What an import does, item by item.
        /// </summary>
        ILog ProgressLog { get; }

        /// <summary>
        /// The full profiling report of each run.
        /// </summary>
        ILog ProfilingReportLog { get; }
    }
}
