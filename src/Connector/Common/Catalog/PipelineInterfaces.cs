using System.Collections.Generic;
using Prinerio.Storefront.Connector.Diagnostics;

namespace Prinerio.Storefront.Connector.Common.Catalog
{
    /// <summary>
    /// Turns staged records into target items.
    /// </summary>
    public interface ITransformer<TSource, TTarget>
    {
        IEnumerable<TransformedItem<TSource, TTarget>> Transform(ImportContext context, IEnumerable<TSource> items, IRuntimeProfilingItem profilingItem);
    }

    /// <summary>
    /// Changes the targets of transformed items.
    /// </summary>
    public interface IPatcher<TSource, TTarget>
    {
        IEnumerable<TransformedItem<TSource, TTarget>> Patch(ImportContext context, IEnumerable<TransformedItem<TSource, TTarget>> transformedItems, IRuntimeProfilingItem profilingItem);
    }

    /// <summary>
    /// Stores the targets of transformed items.
    /// </summary>
    public interface IWriter<TSource, TTarget>
    {
        IEnumerable<TransformedItem<TSource, TTarget>> Write(ImportContext context, IEnumerable<TransformedItem<TSource, TTarget>> transformedItems, IRuntimeProfilingItem profilingItem);
    }
}
