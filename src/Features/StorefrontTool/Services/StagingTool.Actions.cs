using Prinerio.Storefront.Connector.Tooling;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontTool.Services
{
    public partial class StagingTool
    {
        /// <summary>
        /// Deletes every row of the staging tables.
        /// </summary>
        public ActivityResult EmptyTables(string customData)
        {
            return HandleError(() =>
            {
                _stagingMigrationService.EmptyTables();
                return null;
            });
        }

        /// <summary>
        /// Deletes the records of what has been processed, so that everything staged is processed again.
        /// </summary>
        public ActivityResult ClearProcessedTables(string customData)
        {
            return HandleError(() =>
            {
                _stagingMigrationService.ClearProcessedTables();
                return null;
            });
        }
    }
}
