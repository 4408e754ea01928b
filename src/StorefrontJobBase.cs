/*
 * Base for Optimizely scheduled jobs that run one named connector module through StorefrontRunner,
 * using the static container from StorefrontInit. Execute checks initialization and runs the
 * module with a heartbeat callback that renders live status. It then renders each root profiling
 * item into a pre block. The full report goes to the profiling log, while the string returned to
 * the scheduler is cut to MaxHtmlReportLength. Exceptions are logged to the progress log and
 * rethrown, so the scheduler still sees the failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Prinerio.Storefront.Connector.Diagnostics;
using Prinerio.Storefront.Connector.Licensing;
using Prinerio.Storefront.Connector.Logging;
using EPiServer.ServiceLocation;
using EPiServer.Web;
using EPiServer.Scheduler;
using StructureMap;

namespace Prinerio.Storefront.Connector.Opti
{
    public abstract class StorefrontJobBase : ScheduledJobBase
    {
        /// <summary>
        /// Upper bound on the length of the string returned from Execute, markup included.
        /// </summary>
        private const int MaxHtmlReportLength = 10000;

        /// <summary>
        /// Created on the first heartbeat and set back to null when the runner sends a null item,
        /// so the next heartbeat builds a new renderer.
        /// </summary>
        private IStatusRenderer _statusRenderer;

        /// <summary>
        /// Derived jobs name the module to run; a null or empty name makes the run throw
        /// NotSupportedException.
        /// </summary>
        protected abstract string ModuleName { get; }

        public override string Execute()
        {
            var container = StorefrontInit.Container;
            if (!StorefrontRunner.IsInitialized(container))
            {
                // StorefrontInit.AddPrinerioStorefront must have run first, otherwise the static
                // container is not ready.
                throw new StorefrontNotInitializedException();
            }

            var log = container.GetInstance<IStorefrontLoggerFactory>().ProgressLog;
            try
            {
                return InternalExecute(container);
            }
            catch (Exception e)
            {
                log.Error(e.ToString());
                throw;
            }
        }

        private string InternalExecute(IContainer container)
        {
            if (string.IsNullOrEmpty(ModuleName))
            {
                throw new NotSupportedException("ModuleName is invalid");
            }
            // Site definitions come from Optimizely's service locator, while everything else is
            // resolved from the connector container.
            var siteDefinitionRepository = ServiceLocator.Current.GetInstance<ISiteDefinitionRepository>();
            var loggerFactory = container.GetInstance<IStorefrontLoggerFactory>();
            var siteProvider = new SiteProvider(siteDefinitionRepository, loggerFactory);
            var rootItems = StorefrontRunner.Run(container, ModuleName, ProfilingHeartBeat, siteProvider, null);
            return RenderReport(rootItems);
        }

        private void ProfilingHeartBeat(IProfilingItem profilingItem)
        {
            if (profilingItem == null)
            {
                _statusRenderer = null;
                return;
            }

            if (_statusRenderer == null)
            {
                var statusRendererFactory = StorefrontInit.Container.GetInstance<IStatusRendererFactory>();
                // The renderer reports status through the scheduler's OnStatusChanged, so progress
                // appears while the job is still running.
                _statusRenderer = statusRendererFactory.Create(profilingItem, OnStatusChanged);
            }

            _statusRenderer.RenderStatus(profilingItem);
        }

        private string RenderReport(IEnumerable<IProfilingItem> rootItems)
        {
            var stringWriter = new StringWriter();
            var reportRenderer = StorefrontInit.Container.GetInstance<IReportRenderer>();

            foreach (var profilingItem in rootItems)
            {
                reportRenderer.RenderReport(profilingItem, stringWriter);
                stringWriter.Write("\n");
            }

            var finalReport = new System.Text.StringBuilder();
            finalReport.Append("<pre>\n");
            finalReport.Append(stringWriter);
            finalReport.Append("</pre>");

            //Store full report in log (without length limit)
            PersistProfilingReport(stringWriter.ToString());

            //Return (possibly) truncated report to be displayed in EPiServer
            if (finalReport.Length <= MaxHtmlReportLength)
            {
                return finalReport.ToString();
            }

            //Truncate the report
            var textAdded = string.Format("\n\nNOTE: Report has been truncated due to length exceeding the {0} character limit of EPiServer.\nPlease refer to the log files to view the full report.", MaxHtmlReportLength);
            // cutPosition is 10000 minus the note length and the 6 characters of "</pre>". After
            // the tail is removed and the note and closing tag are appended, the result is exactly
            // 10000 characters. The cut can fall in the middle of a line.
            var cutPosition = MaxHtmlReportLength - (textAdded.Length + "</pre>".Length);
            finalReport.Remove(cutPosition, finalReport.Length - cutPosition);
            finalReport.Append(textAdded);
            finalReport.Append("</pre>");
            return finalReport.ToString();
        }

        private void PersistProfilingReport(string report)
        {
            var loggerFactory = StorefrontInit.Container.GetInstance<IStorefrontLoggerFactory>();
            loggerFactory.ProfilingReportLog.Info(report);
        }
    }
}
