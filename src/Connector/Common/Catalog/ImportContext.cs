namespace Prinerio.Storefront.Connector.Common.Catalog
{
    /// <summary>
    /// What one pass of an import runs for: the language being imported.
    /// </summary>
    public class ImportContext
    {
        public ImportContext(string language)
        {
            Language = language;
        }

        public string Language { get; }
    }
}
