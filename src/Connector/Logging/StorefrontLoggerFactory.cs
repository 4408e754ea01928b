/*
 * Provides the progress logger and the profiling-report logger, both named log4net loggers from
 * this assembly's repository and created once per factory instance.
 */
using log4net;

namespace Prinerio.Storefront.Connector.Logging
{
    public class StorefrontLoggerFactory : IStorefrontLoggerFactory
    {
        public ILog ProgressLog { get; } = LogManager.GetLogger(typeof(StorefrontLoggerFactory).Assembly, "Storefront.Progress");

        public ILog ProfilingReportLog { get; } = LogManager.GetLogger(typeof(StorefrontLoggerFactory).Assembly, "Storefront.ProfilingReport");
    }
}
