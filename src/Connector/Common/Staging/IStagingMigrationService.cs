namespace Prinerio.Storefront.Connector.Common.Staging
{
    public interface IStagingMigrationService
    {
        /// <summary>
        /// Null when the staging tables do not exist.
        /// </summary>
        StagingCount GetCountFromTables();
        bool TablesExistCheck();
        void EmptyTables();
        void ClearProcessedTables();
    }
}
