/*
 * Shows staging table counts and maintenance actions as the Staging tab of the tool page. Rows
 * reads counts from IStagingMigrationService. Activities offers two table-clearing actions,
 * enabled only when the tables exist. HandleError wraps an action so that its exception becomes
 * the result's Error and is logged to the progress log instead of propagating.
 */
using System;
using System.Collections.Generic;
using Prinerio.Storefront.Connector.Common.Staging;
using Prinerio.Storefront.Connector.Logging;
using Prinerio.Storefront.Connector.Tooling;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontTool.Services
{
    public partial class StagingTool : IStorefrontTool
    {
        readonly IStagingMigrationService _stagingMigrationService;
        readonly log4net.ILog _log;

        public string Tab { get; } = "Staging";

        public StagingTool(IStagingMigrationService stagingMigrationService, IStorefrontLoggerFactory loggerFactory)
        {
            // Both dependencies are required; a null one fails construction with
            // ArgumentNullException.
            _stagingMigrationService = stagingMigrationService ?? throw new ArgumentNullException(nameof(stagingMigrationService));

            if (loggerFactory == null)
            {
                throw new ArgumentNullException(nameof(loggerFactory));
            }

            // ProgressLog is the logger that HandleError writes exceptions to.
            _log = loggerFactory.ProgressLog;

        }


        /// <summary>
        /// Priority 110 places this tab after the Migration tab's 100.
        /// </summary>
        public int Priority => 110;

        public string Name => "Staging Tool";

        public string IframeUrl { get; }

        public IEnumerable<string> Headers()
        {
            return new List<string>
            {
                "Type",
                "Total"
            };
        }

        public IEnumerable<Row> Rows()
        {
            var result = new List<Row>();

            // A null count gives no rows, so the tab shows only headers; otherwise there are four
            // rows, one for each total.
            var count = _stagingMigrationService.GetCountFromTables();

            if (count != null)
            {
                result = new List<Row>
                {
                    new Row(new List<Column>
                    {
                        new Column("Staging documents"),
                        new Column(count.TotalDocuments.ToString())
                    }),
                    new Row(new List<Column>
                    {
                        new Column("Staging document processed"),
                        new Column(count.TotalDocumentsProcessed.ToString())
                    }),
                    new Row(new List<Column>
                    {
                        new Column("Module sets"),
                        new Column(count.TotalModuleSets.ToString())
                    }),
                    new Row(new List<Column>
                    {
                        new Column("Module sets processed"),
                        new Column(count.TotalModuleSetsProcessed.ToString())
                    })
                };
            }

            return result;
        }

        public IEnumerable<Activity> Activities()
        {
            // Activities is an iterator, so this check runs each time the sequence is enumerated,
            // not when Activities is called.
            var tablesExistCheck = _stagingMigrationService.TablesExistCheck();

            yield return new Activity
            {
                Enabled = tablesExistCheck,
                Id = new Guid("558F63C7-C862-46D9-A175-C7D1B982709A"),
                Name = "Empty tables",
                Icon = "epi-cmsbutton-warning",
                Action = EmptyTables
            };

            yield return new Activity
            {
                Enabled = tablesExistCheck,
                Id = new Guid("C9EA9E6C-6152-44EF-83D8-49048943CCC4"),
                Name = "Clear processed tables",
                Icon = "epi-cmsbutton-warning",
                Action = ClearProcessedTables
            };
        }

        /// <summary>
        /// Returns a fixed success result, whatever work was or was not done.
        /// </summary>
        public ActivityResult EmptyResult()
        {
            return new ActivityResult
            {
                Message = "Success"
            };
        }

        /// <summary>
        /// A null or empty returned message becomes Success. On an exception Message stays unset
        /// and Error holds the exception text, so an activity that throws with text X gives Error X
        /// and no Message.
        /// </summary>
        public ActivityResult HandleError(Func<string> activity)
        {
            var result = new ActivityResult();
            try
            {
                var message = activity();
                result.Message = string.IsNullOrEmpty(message) ? "Success" : message;
            }
            catch (Exception ex)
            {
                result.Error = ex.Message;
                _log.Error(ex.Message, ex);
            }

            return result;
        }
    }
}
