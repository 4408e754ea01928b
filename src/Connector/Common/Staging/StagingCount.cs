/*
 * Counts of staged documents and module sets, each paired with the number of them that were
 * processed.
 */
namespace Prinerio.Storefront.Connector.Common.Staging
{
    public class StagingCount
    {
        public int TotalDocuments { get; set; }
        public int TotalDocumentsProcessed { get; set; }
        public int TotalModuleSets { get; set; }
        public int TotalModuleSetsProcessed { get; set; }
    }
}
