namespace Prinerio.Storefront.Connector.Catalog
{
    /// <summary>
    /// Gives the catalog code of a store record id.
    /// </summary>
    public interface ICatalogCodeResolver
    {
        string ResolveCode(string recordId);
    }

    /// <summary>
    /// Gives the node code of a category record id.
    /// </summary>
    public interface ICategoryCodeResolver
    {
        string ResolveCode(string recordId);
    }

    /// <summary>
    /// Gives the entry code of a variation record id.
    /// </summary>
    public interface IVariationCodeResolver
    {
        string ResolveCode(string recordId);
    }
}
