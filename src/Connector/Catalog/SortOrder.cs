namespace Prinerio.Storefront.Connector.Catalog
{
    public enum SortOrder
    {
        /// <summary>
        /// Each parent before its children.
        /// </summary>
        Index = 0,
        ChildrenBeforeParent
    }
}
