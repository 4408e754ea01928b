using System.IO;

namespace Prinerio.Storefront.Connector.Diagnostics
{
    /// <summary>
    /// Writes each item on its own line, indented below its parent, with its failures beneath it.
    /// </summary>
    public class ReportRenderer : IReportRenderer
    {
        public void RenderReport(IProfilingItem profilingItem, TextWriter writer)
        {
            Render(profilingItem, writer, string.Empty);
        }

        private static void Render(IProfilingItem item, TextWriter writer, string indent)
        {
            writer.WriteLine($"{indent}{item.Name}: {item.Steps} steps, {item.Failures.Count} failed, {item.Elapsed.TotalMilliseconds:0} ms");
            foreach (var failure in item.Failures)
            {
                writer.WriteLine($"{indent}  ! {failure.Message}");
            }

            foreach (var child in item.Children)
            {
                Render(child, writer, indent + "  ");
            }
        }
    }
}
