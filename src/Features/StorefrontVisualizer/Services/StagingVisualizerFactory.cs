/*
 * Reads the SQL Server staging tables through Dapper for the visualizer pages. Each method opens
 * its own connection from the staging connection string, runs a single batch and applies the
 * configured command timeout. Every batch runs its SELECT only when
 * [storefront].[StagingDocuments] exists. Columns are aliased so Dapper can map them by name onto
 * the view models.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Prinerio.Storefront.Connector.Common;
using Prinerio.Storefront.Connector.Common.Settings;
using Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Models;
using Dapper;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Services
{
    public class StagingVisualizerFactory : IStagingVisualizerFactory
    {
        private readonly IConnectionFactory _connectionFactory;
        private readonly IDatabaseStagingSettings _databaseStagingSettings;

        public StagingVisualizerFactory(IConnectionFactory connectionFactory, IDatabaseStagingSettings databaseStagingSettings)
        {
            _connectionFactory = connectionFactory;
            _databaseStagingSettings = databaseStagingSettings;
        }

        /// <summary>
        /// Builds the WHERE clause only from fixed SQL fragments, and the type and search text are
        /// passed as parameters. The leading "WHERE 1 = 1" lets each optional condition be appended
        /// with AND. Any % or _ inside query still acts as a LIKE wildcard.
        /// </summary>
        public IEnumerable<DocumentSummaryViewModel> Search(int? type = null, string query = "", int take = 15)
        {
            var where = new List<string>()
            {
                "WHERE 1 = 1"
            };
            if (type.HasValue)
            {
                where.Add("[Type] = @Type");
            }

            if (!string.IsNullOrEmpty(query))
            {
                where.Add("([Key] LIKE @Query OR [Data] LIKE @Query)");
            }

            // Example: type 3 and query "abc" give "WHERE 1 = 1 AND [Type] = @Type AND ([Key] LIKE
            // @Query OR [Data] LIKE @Query)", with @Query bound to "%abc%". With neither filter it
            // is just "WHERE 1 = 1".
            var filter = string.Join(" AND ", where);

            using (var connection = _connectionFactory.CreateAndOpen(_databaseStagingSettings.ConnectionString))
            {
                // By default Dapper buffers Query results into a list, so all rows are read before
                // the using block disposes the connection. The newest Ids come first, and at most
                // take rows are returned.
                return
                    connection.Query<DocumentSummaryViewModel>(
                        $@"
IF OBJECT_ID(N'[storefront].[StagingDocuments]', N'U') IS NOT NULL
BEGIN
    SELECT TOP (@Take)
        [Id],
        [Key],
        [Type] AS [StagingType],
        [Group],
        [Set],
        [CreatedUtc] AS [DateCreatedUtc],
        DATALENGTH([Data]) AS [Size]
    FROM
        [storefront].[StagingDocuments]
        {filter}
    ORDER BY
        [Id] DESC
END",
                        new
                        {
                            Take = take,
                            Type = type,
                            Query = $"%{query}%"
                        },
                        commandTimeout: _databaseStagingSettings.CommandTimeout);
            }
        }

        /// <summary>
        /// Lists each distinct type value present in the table. The query has no ORDER BY, so the
        /// order is not guaranteed.
        /// </summary>
        public IEnumerable<int> StagingTypes()
        {
            using (var connection = _connectionFactory.CreateAndOpen(_databaseStagingSettings.ConnectionString))
            {
                return
                    connection.Query<int>(
                        $@"
IF OBJECT_ID(N'[storefront].[StagingDocuments]', N'U') IS NOT NULL
BEGIN
    SELECT
        DISTINCT [TYPE]
    FROM
        [storefront].[StagingDocuments]
END",
                        commandTimeout: _databaseStagingSettings.CommandTimeout);
            }
        }

        /// <summary>
        /// Same columns and ordering as an unfiltered Search: the take documents with the highest
        /// Ids.
        /// </summary>
        public IEnumerable<DocumentSummaryViewModel> DocumentOverview(int take)
        {
            using (var connection = _connectionFactory.CreateAndOpen(_databaseStagingSettings.ConnectionString))
            {
                return
                    connection.Query<DocumentSummaryViewModel>(
                        $@"
IF OBJECT_ID(N'[storefront].[StagingDocuments]', N'U') IS NOT NULL
BEGIN
    SELECT TOP (@Take)
        [Id],
        [Key],
        [Type] AS [StagingType],
        [Group],
        [Set],
        [CreatedUtc] AS [DateCreatedUtc],
        DATALENGTH([Data]) AS [Size]
    FROM
        [storefront].[StagingDocuments]
    ORDER BY
        [Id] DESC
END",
                        new
                        {
                            Take = take
                        },
                        commandTimeout: _databaseStagingSettings.CommandTimeout);
            }
        }

        /// <summary>
        /// Groups documents by Group and Set, counting them and taking the earliest and latest
        /// CreatedUtc. Sets whose first document is newest come first, with ties ordered by Group
        /// ascending and then Set descending. TOP applies after this ordering, so take keeps the
        /// most recent sets.
        /// </summary>
        public IEnumerable<OverviewSetViewModel> SetOverview(int take)
        {
            using (var connection = _connectionFactory.CreateAndOpen(_databaseStagingSettings.ConnectionString))
            {
                return
                    connection.Query<OverviewSetViewModel>(
                        $@"
IF OBJECT_ID(N'[storefront].[StagingDocuments]', N'U') IS NOT NULL
BEGIN
    SELECT TOP (@Take)
        [Group],
        [Set],
        COUNT(*) AS [Documents],
        MIN(CreatedUtc) AS [MinDate],
        MAX(CreatedUtc) AS [MaxDate]
    FROM
        [storefront].[StagingDocuments]
    GROUP BY
        [Group],
        [Set]
    ORDER BY
        MIN(CreatedUtc) DESC,
        [Group] ASC,
        [Set] DESC
END",
                        new
                        {
                            Take = take
                        },
                        commandTimeout: _databaseStagingSettings.CommandTimeout);
            }
        }

        public SetViewModel SetSummary(string group, int set)
        {
            using (var connection = _connectionFactory.CreateAndOpen(_databaseStagingSettings.ConnectionString))
            {
                var records = connection.Query<SetRecordViewModel>(
                    $@"
IF OBJECT_ID(N'[storefront].[StagingDocuments]', N'U') IS NOT NULL
BEGIN
    SELECT
        [Type],
        COUNT(*) AS [Documents],
        MIN(CreatedUtc) AS [MinDate],
        MAX(CreatedUtc) AS [MaxDate]
    FROM
        [storefront].[StagingDocuments]
    WHERE
        [Group] = @group and
        [Set] = @set
    GROUP BY
        [Type]
    ORDER BY
        [Type]
END",
                    new
                    {
                        group,
                        set
                    },
                    commandTimeout: _databaseStagingSettings.CommandTimeout);

                return new SetViewModel()
                {
                    Group = group,
                    Set = set,
                    Records = records
                };
            }
        }

        /// <summary>
        /// Fetches the document row and its sorted process names in a single round trip. The grid
        /// reader must be read in order, so the process names are read only after the document row.
        /// A missing document returns null before the second set is read.
        /// </summary>
        public DocumentViewModel DocumentSummary(int id)
        {
            using (var connection = _connectionFactory.CreateAndOpen(_databaseStagingSettings.ConnectionString))
            {
                var grid = connection.QueryMultiple(
                        $@"
IF OBJECT_ID(N'[storefront].[StagingDocuments]', N'U') IS NOT NULL
BEGIN
    SELECT
        [Id],
        [Key],
        [Type] AS [StagingType],
        [Group],
        [Set],
        [CreatedUtc] AS [DateCreatedUtc],
        [Data]
    FROM
        [storefront].[StagingDocuments]
    WHERE
        [Id] = @id

    SELECT
        [ProcessName]
    FROM
        [storefront].[StagingDocumentProcesses]
    WHERE
        [StagingId] = @id ORDER BY [ProcessName]
END",
                        new
                        {
                            id
                        },
                        commandTimeout: _databaseStagingSettings.CommandTimeout);

                // Null when no document has this id. On SQL Server a missing table still throws
                // here, because the first result set then does not exist.
                var result = grid.Read<DocumentViewModel>().SingleOrDefault();
                if (result == null)
                {
                    return null;
                }

                // ProcessedBy is an empty array, not null, when no processes are recorded.
                result.ProcessedBy = grid.Read<string>().ToArray();

                return result;
            }
        }
    }
}
