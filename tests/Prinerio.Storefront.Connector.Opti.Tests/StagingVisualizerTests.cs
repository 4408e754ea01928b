/*
 * Exercises the staging visualizer pages end to end on an ExampleHost: the overview list, a single
 * document, a set summary and the search form. The staging tables are created by posting the Up
 * activity for the staging migration to the tool endpoint. Rows are then inserted with Sql, and
 * the rendered HTML is scraped for document links and table cells.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Prinerio.Storefront.Connector.Opti.Tests
{
    public class StagingVisualizerTests
    {
        /// <summary>
        /// Returns the ids from the Document links, in page order.
        /// </summary>
        private static string[] DocumentIds(string page) => Regex.Matches(page, @"Document\?id=(\d+)").Select(x => x.Groups[1].Value).ToArray();

        private static async Task<string> Search(HttpClient client, string type, string query, int pagingSize)
        {
            var response = await client.PostAsync("/StorefrontVisualizer", new FormUrlEncodedContent(new Dictionary<string, string> { ["Type"] = type, ["Query"] = query, ["PagingSize"] = pagingSize.ToString() }));
            return await response.Content.ReadAsStringAsync();
        }

        [Fact]
        public async Task PagesShowStagedDocumentsSetsAndSearches()
        {
            using var host = new ExampleHost();
            var client = host.CreateClient();
            Assert.Empty(DocumentIds(await client.GetStringAsync("/StorefrontVisualizer/Index")));
            Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("/StorefrontVisualizer/Document?id=1")).StatusCode);

            // Uses the same ids as the Up and StagingMigration constants in StorefrontToolTests.
            // This must run before the inserts, because until then the staging tables are absent.
            await client.PostAsync("/StorefrontTool", new FormUrlEncodedContent(new Dictionary<string, string> { ["id"] = "DE35FFB4-8ED5-4235-B0DF-0A06F512087A", ["customData"] = "6E0B7F3C-2B0E-4F57-9C57-6A1D1C0A5A10" }));
            for (var i = 1; i <= 16; i++)
            {
                // Creates ids 1 to 16. Odd i gets type 2 and even i type 1, id 16 gets the unknown
                // type 42, and ids above 10 go to set 2.
                host.Sql("INSERT INTO [storefront].[StagingDocuments] ([Key], [Type], [Group], [Set], [CreatedUtc], [Data]) VALUES (@key, @type, 'g', @set, '2024-01-01', @data)",
                    new { key = "doc-" + i, type = i == 16 ? 42 : i % 2 + 1, set = i > 10 ? 2 : 1, data = $"{{\"n\":{i},\"tags\":[\"t{i}\"]}}" });
            }

            host.Sql("INSERT INTO [storefront].[StagingDocumentProcesses] ([StagingId], [ProcessName]) VALUES (3, 'Zeta'), (3, 'Alpha')");

            var overview = await client.GetStringAsync("/StorefrontVisualizer/Index");
            // The overview shows the newest fifteen, 16 down to 2, so id 1 is left off. The
            // unknown type appears as its bare number.
            Assert.Equal(Enumerable.Range(2, 15).Reverse().Select(x => x.ToString()), DocumentIds(overview));
            Assert.Contains("<td>42</td>", overview);
            Assert.Contains("<option value=\"42\">42</option>", overview);

            var document = await client.GetStringAsync("/StorefrontVisualizer/Document?id=3");
            // Process names are sorted, and the stored JSON is re-indented and HTML-encoded.
            Assert.Contains("<dd>Alpha, Zeta</dd>", document);
            Assert.Contains("{&#xA;  &quot;n&quot;: 3,&#xA;  &quot;tags&quot;: [&#xA;    &quot;t3&quot;&#xA;  ]&#xA;}", document);

            var set = Regex.Matches(await client.GetStringAsync("/StorefrontVisualizer/Set?group=g&set=1"), @"<td>([^<]*)</td>").Select(x => x.Groups[1].Value).Where((x, i) => i % 4 < 2);
            // Set 1 holds ids 1 to 10, five of each type. Every row has four cells, and the first
            // two are kept.
            Assert.Equal(new[] { "Store", "5", "CategoryNode", "5" }, set);

            // Type 2 means odd ids. Newest first with a page size of 3 leaves 15, 13 and 11.
            Assert.Equal(new[] { "15", "13", "11" }, DocumentIds(await Search(client, "2", "", 3)));
            Assert.Equal(new[] { "12" }, DocumentIds(await Search(client, "", "\"n\":12", 10)));
            // The query also matches keys: doc-1 and doc-10 to doc-16, eight hits within the page
            // size of 10.
            Assert.Equal(new[] { "16", "15", "14", "13", "12", "11", "10", "1" }, DocumentIds(await Search(client, "", "doc-1", 10)));

            // These become ids 17 and 18. Empty or non-JSON data gives 404, just like the missing
            // id 99.
            host.Sql("INSERT INTO [storefront].[StagingDocuments] ([Key], [Type], [Group], [Set], [CreatedUtc], [Data]) VALUES ('empty', 1, 'g', 3, '2024-01-01', ''), ('text', 1, 'g', 3, '2024-01-01', 'not json')");
            foreach (var id in new[] { 17, 18, 99 })
            {
                Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"/StorefrontVisualizer/Document?id={id}")).StatusCode);
            }
        }
    }
}
