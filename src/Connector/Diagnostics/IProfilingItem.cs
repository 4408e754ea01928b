using System;
using System.Collections.Generic;

namespace Prinerio.Storefront.Connector.Diagnostics
{
    /// <summary>
    /// A timed part of a run, with the steps it counted and the failures it saw.
    /// </summary>
    public interface IProfilingItem
    {
        string Name { get; }
        TimeSpan Elapsed { get; }
        int Steps { get; }
        IReadOnlyList<Exception> Failures { get; }
        IReadOnlyList<IProfilingItem> Children { get; }
    }
}
