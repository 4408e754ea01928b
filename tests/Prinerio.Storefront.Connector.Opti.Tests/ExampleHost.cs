/*
 * Hosts the example site in memory for HTTP tests and points it at a new SQLite file per instance
 * through Storefront:ConnectionString. Sql runs statements on that file to seed it. Tests in the
 * assembly run one at a time because they replace the global ServiceLocator and share static
 * containers.
 */
using System;
using System.IO;
using Dapper;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Prinerio.Storefront.Hosting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Prinerio.Storefront.Connector.Opti.Tests
{
    /// <summary>
    /// The example site on a test server, with its own staging database file.
    /// </summary>
    public class ExampleHost : WebApplicationFactory<Program>
    {
        public string ConnectionString { get; } = $"Data Source={Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db")}";

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseSetting("Storefront:ConnectionString", ConnectionString);
        }

        public void Sql(string sql, object parameters = null)
        {
            using (var connection = new SqliteConnectionFactory().CreateAndOpen(ConnectionString))
            {
                connection.Execute(sql, parameters);
            }
        }
    }
}
