/*
 * Creates and drops the staging schema and its tables as a migration. Up reads the SQL script
 * embedded in the assembly of StorefrontInit and splits it into batches, while Down lists fixed
 * DROP statements. Both hand their batches to Execute, which runs them in order on one opened
 * connection with the configured connection string and timeout.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Dapper;
using Prinerio.Storefront.Connector.Common;
using Prinerio.Storefront.Connector.Common.Migration;
using Prinerio.Storefront.Connector.Common.Settings;
using Prinerio.Storefront.Connector.Opti;

namespace Prinerio.Storefront.Example
{
    /// <summary>
    /// Creates the staging tables from the add-on's Staging.sql, one batch at a time.
    /// </summary>
    public class CreateStagingTablesMigration : IMigration
    {
        private readonly IConnectionFactory _connectionFactory;
        private readonly IDatabaseStagingSettings _settings;

        public CreateStagingTablesMigration(IConnectionFactory connectionFactory, IDatabaseStagingSettings settings)
        {
            _connectionFactory = connectionFactory;
            _settings = settings;
        }

        /// <summary>
        /// The migration engine records this migration as run under this fixed identity, so
        /// changing it makes an already-run migration look pending.
        /// </summary>
        public Guid Id { get; } = new Guid("6E0B7F3C-2B0E-4F57-9C57-6A1D1C0A5A10");
        public int Order => 1;
        public string DisplayName => "Create staging tables";

        public void Up()
        {
            using (var stream = typeof(StorefrontInit).Assembly.GetManifestResourceStream("Prinerio.Storefront.Connector.Opti.Sql.Staging.sql"))
            using (var reader = new StreamReader(stream))
            {
                // The server does not accept GO, which only separates batches for client tools, so
                // every line holding GO alone (matched case-sensitively) cuts the script; a script
                // with one such line becomes two batches.
                Execute(Regex.Split(reader.ReadToEnd(), @"^GO\s*$", RegexOptions.Multiline));
            }
        }

        public void Down()
        {
            // The tables are dropped first, since a schema can only be dropped once it is empty.
            Execute(
                "DROP TABLE [storefront].[ModuleSetProcesses]",
                "DROP TABLE [storefront].[ModuleSets]",
                "DROP TABLE [storefront].[StagingDocumentProcesses]",
                "DROP TABLE [storefront].[StagingDocuments]",
                "DROP SCHEMA [storefront]");
        }

        private void Execute(params string[] batches)
        {
            using (var connection = _connectionFactory.CreateAndOpen(_settings.ConnectionString))
            {
                foreach (var batch in batches)
                {
                    // A null CommandTimeout leaves Dapper's default; if a batch throws, the later
                    // batches are not run and the earlier ones are not rolled back here.
                    connection.Execute(batch, commandTimeout: _settings.CommandTimeout);
                }
            }
        }
    }
}
