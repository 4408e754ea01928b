using System;
using System.IO;

namespace Prinerio.Storefront.Connector.Diagnostics
{
    /// <summary>
    /// Writes the state of a running item as one status line.
    /// </summary>
    public interface IStatusRenderer
    {
        void RenderStatus(IProfilingItem profilingItem);
    }

    public interface IStatusRendererFactory
    {
        IStatusRenderer Create(IProfilingItem rootItem, Action<string> statusChanged);
    }

    /// <summary>
    /// Writes a profiling tree as text.
    /// </summary>
    public interface IReportRenderer
    {
        void RenderReport(IProfilingItem profilingItem, TextWriter writer);
    }
}
