/*
 * Reports row counts of the four staging tables and deletes their rows, each call opening its own
 * connection from the staging connection string and using the configured command timeout. Every
 * command, including the two deletes routed through Execute, starts with the same existence check.
 * That check looks at StagingDocuments only. When that table is missing, the count query returns
 * no row, TablesExistCheck returns false and neither delete runs. When it exists, the other three
 * tables are used without being checked.
 */
using Dapper;
using Prinerio.Storefront.Connector.Common;
using Prinerio.Storefront.Connector.Common.Settings;
using Prinerio.Storefront.Connector.Common.Staging;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontTool.Services
{
    /// <summary>
    /// Counts and empties the staging tables. Every statement is wrapped in an OBJECT_ID check, so
    /// a missing staging table changes nothing and returns no rows.
    /// </summary>
    public class StagingMigrationService : IStagingMigrationService
    {
        /// <summary>
        /// The statements that follow touch three more tables (StagingDocumentProcesses,
        /// ModuleSets, ModuleSetProcesses), and this check does not test any of them.
        /// </summary>
        private const string TableExists = "IF OBJECT_ID(N'[storefront].[StagingDocuments]', N'U') IS NOT NULL";

        private readonly IConnectionFactory _connectionFactory;
        private readonly IDatabaseStagingSettings _databaseStagingSettings;

        public StagingMigrationService(IConnectionFactory connectionFactory, IDatabaseStagingSettings databaseStagingSettings)
        {
            _connectionFactory = connectionFactory;
            _databaseStagingSettings = databaseStagingSettings;
        }

        public StagingCount GetCountFromTables()
        {
            using (var connection = _connectionFactory.CreateAndOpen(_databaseStagingSettings.ConnectionString))
            {
                // When the guard skips the SELECT there is no row, so QueryFirstOrDefault returns
                // null rather than zero counts. The column aliases must match StagingCount's
                // property names, because Dapper maps columns to properties by name.
                return connection.QueryFirstOrDefault<StagingCount>(
                    $@"
{TableExists}
BEGIN
    SELECT
        (SELECT COUNT(*) FROM [storefront].[StagingDocuments]) AS [TotalDocuments],
        (SELECT COUNT(*) FROM [storefront].[StagingDocumentProcesses]) AS [TotalDocumentsProcessed],
        (SELECT COUNT(*) FROM [storefront].[ModuleSets]) AS [TotalModuleSets],
        (SELECT COUNT(*) FROM [storefront].[ModuleSetProcesses]) AS [TotalModuleSetsProcessed]
END",
                    commandTimeout: _databaseStagingSettings.CommandTimeout);
            }
        }

        public bool TablesExistCheck()
        {
            using (var connection = _connectionFactory.CreateAndOpen(_databaseStagingSettings.ConnectionString))
            {
                // When the table exists, the guarded SELECT 1 yields 1. When it is skipped, no
                // result comes back, ExecuteScalar gives null, and null == 1 is false.
                return connection.ExecuteScalar<int?>(
                    $@"
{TableExists}
BEGIN
    SELECT 1
END",
                    commandTimeout: _databaseStagingSettings.CommandTimeout) == 1;
            }
        }

        public void EmptyTables()
        {
            Execute(@"
    DELETE FROM [storefront].[StagingDocumentProcesses];
    DELETE FROM [storefront].[StagingDocuments];
    DELETE FROM [storefront].[ModuleSetProcesses];
    DELETE FROM [storefront].[ModuleSets];");
        }

        public void ClearProcessedTables()
        {
            // StagingDocuments and ModuleSets are kept, so afterwards only the two processed
            // counts from GetCountFromTables drop to zero.
            Execute(@"
    DELETE FROM [storefront].[StagingDocumentProcesses];
    DELETE FROM [storefront].[ModuleSetProcesses];");
        }

        private void Execute(string statements)
        {
            using (var connection = _connectionFactory.CreateAndOpen(_databaseStagingSettings.ConnectionString))
            {
                // All statements sit inside one BEGIN...END so the single guard covers every
                // delete. Without the block, the IF would govern only the first DELETE and the
                // rest would always run.
                connection.Execute($"{TableExists}\nBEGIN{statements}\nEND", commandTimeout: _databaseStagingSettings.CommandTimeout);
            }
        }
    }
}
