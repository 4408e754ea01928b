namespace Prinerio.Storefront.Connector.Common.Catalog
{
    /// <summary>
    /// The type an imported property has in the source system.
    /// </summary>
    public enum PropertyType
    {
        Text,
        LongText,
        XhtmlString,
        Number,
        Integer,
        Long,
        Decimal,
        Boolean,
        Date
    }
}
