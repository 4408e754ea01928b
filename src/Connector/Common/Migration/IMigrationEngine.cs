using System;
using System.Collections.Generic;

namespace Prinerio.Storefront.Connector.Common.Migration
{
    public interface IMigrationEngine
    {
        /// <summary>
        /// The migrations in code, in run order, then those recorded as run that code no longer has.
        /// </summary>
        IEnumerable<MigrationInfo> GetAllMigrations();
        bool Up(Guid id);
        bool Down(Guid id);
        bool UpAll();
    }
}
