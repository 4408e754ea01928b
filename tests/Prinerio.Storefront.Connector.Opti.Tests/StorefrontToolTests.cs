/*
 * Drives the Storefront tool pages over HTTP on an ExampleHost with auto-redirect off, so each
 * post can be checked for its redirect before the target page is fetched. Covers the menu link and
 * tab order, and the migration tab running the staging migration up and down. Also covers the
 * staging tab's counts, its two clearing actions, and an unknown activity id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace Prinerio.Storefront.Connector.Opti.Tests
{
    public class StorefrontToolTests
    {
        /// <summary>
        /// Activity and migration ids the tool matches on. Up and Down act on the migration passed
        /// as customData.
        /// </summary>
        private const string UpAll = "19B3FDE6-13C2-49A4-8861-1CA1A6D41107";
        private const string Up = "DE35FFB4-8ED5-4235-B0DF-0A06F512087A";
        private const string Down = "1C040C0B-FACE-4FD8-AB2F-D71117CAE74B";
        private const string EmptyTables = "558F63C7-C862-46D9-A175-C7D1B982709A";
        private const string ClearProcessedTables = "C9EA9E6C-6152-44EF-83D8-49048943CCC4";
        private const string StagingMigration = "6E0B7F3C-2B0E-4F57-9C57-6A1D1C0A5A10";

        private static async Task<string> Execute(HttpClient client, string id, string tab, string customData = "")
        {
            // Posts the activity and expects a redirect, then loads the Location so the returned
            // page shows the action's result.
            var response = await client.PostAsync("/StorefrontTool", new FormUrlEncodedContent(new Dictionary<string, string> { ["id"] = id, ["tab"] = tab, ["customData"] = customData }));
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            return await client.GetStringAsync(response.Headers.Location);
        }

        /// <summary>
        /// Returns cell text trimmed of surrounding whitespace. Empty cells are skipped, which
        /// keeps labels and counts alternating in the staging table.
        /// </summary>
        private static string[] Cells(string page) => Regex.Matches(page, @"<td>\s*([^<\s][^<]*?)\s*</td>").Select(x => x.Groups[1].Value).ToArray();

        [Fact]
        public async Task MenuLeadsToToolsPageWithToolsInPriorityOrder()
        {
            using var host = new ExampleHost();
            var client = host.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

            // The site's home page carries the menu link to the tools page.
            Assert.Contains("href=\"/StorefrontTool/Index\">[Prinerio Storefront] Tools", await client.GetStringAsync("/"));
            var tabs = Regex.Matches(await client.GetStringAsync("/StorefrontTool/Index"), @"\?tab=\w+"">([^<]+)<").Select(x => x.Groups[1].Value);
            // Tabs appear in priority order, not alphabetical order.
            Assert.Equal(new[] { "Staging visualizer", "Migration", "Staging Tool" }, tabs);
        }

        [Fact]
        public async Task MigrationUpShowsResultThenStagingToolCountsAndEmpties()
        {
            using var host = new ExampleHost();
            var client = host.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

            var staging = await client.GetStringAsync("/StorefrontTool/Index?tab=Staging");
            // Before the staging migration has run, no counts are shown and the actions are
            // disabled.
            Assert.Empty(Cells(staging));
            Assert.Contains("disabled>Empty tables", staging);

            var migration = await Execute(client, Up, "Migration", StagingMigration);
            Assert.Contains("<p class=\"message\">Success</p>", migration);
            Assert.Contains("Done", Cells(migration));

            host.Sql("INSERT INTO [storefront].[StagingDocuments] ([Key], [Type], [Group], [Set], [CreatedUtc], [Data]) VALUES ('a', 1, 'g', 1, '2024-01-01', '{}'), ('b', 2, 'g', 1, '2024-01-01', '{}')");
            host.Sql("INSERT INTO [storefront].[StagingDocumentProcesses] ([StagingId], [ProcessName]) VALUES (1, 'Catalog')");
            host.Sql("INSERT INTO [storefront].[ModuleSets] ([Group], [Set], [CreatedUtc]) VALUES ('g', 1, '2024-01-01')");
            host.Sql("INSERT INTO [storefront].[ModuleSetProcesses] ([Group], [Set], [ModuleName]) VALUES ('g', 1, 'Catalog')");
            // Cells alternate between a label and its count.
            Assert.Equal(new[] { "Staging documents", "2", "Staging document processed", "1", "Module sets", "1", "Module sets processed", "1" }, Cells(await client.GetStringAsync("/StorefrontTool/Index?tab=Staging")));

            var cleared = await Execute(client, ClearProcessedTables, "Staging");
            Assert.Contains("Success", cleared);
            // Clearing processed tables empties only the two processed tables, while staging
            // documents and module sets keep 2 and 1.
            Assert.Equal(new[] { "2", "0", "1", "0" }, Cells(cleared).Where((x, i) => i % 2 == 1));

            // Empty tables sets all four counts to zero.
            Assert.Equal(new[] { "0", "0", "0", "0" }, Cells(await Execute(client, EmptyTables, "Staging")).Where((x, i) => i % 2 == 1));

            await Execute(client, Down, "Migration", StagingMigration);
            // After migrating down, the actions are disabled again.
            Assert.Contains("disabled>Clear processed tables", await client.GetStringAsync("/StorefrontTool/Index?tab=Staging"));
        }

        [Fact]
        public async Task ExecuteFindsTopLevelActivityAndRejectsUnknownId()
        {
            using var host = new ExampleHost();
            var client = host.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

            // UpAll needs no customData and runs every pending migration.
            Assert.Contains("Done", Cells(await Execute(client, UpAll, "Migration")));
            var unknown = await client.PostAsync("/StorefrontTool", new FormUrlEncodedContent(new Dictionary<string, string> { ["id"] = "00000000-0000-0000-0000-000000000001" }));
            // No activity has this id, so the lookup throws KeyNotFoundException and the request
            // fails with status 500.
            Assert.Equal(HttpStatusCode.InternalServerError, unknown.StatusCode);
            Assert.Contains(nameof(KeyNotFoundException), await unknown.Content.ReadAsStringAsync());
        }
    }
}
