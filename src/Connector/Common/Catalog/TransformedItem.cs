namespace Prinerio.Storefront.Connector.Common.Catalog
{
    /// <summary>
    /// A staged record paired with what it became.
    /// </summary>
    public class TransformedItem<TSource, TTarget>
    {
        public TransformedItem(TSource source, TTarget target)
        {
            Source = source;
            Target = target;
        }

        public TSource Source { get; }
        public TTarget Target { get; }
    }
}
