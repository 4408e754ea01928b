/*
 * Holds the state of one migration as the migration engine reports it and stores it as JSON.
 * DateUtc stays null until the migration is run.
 */
using System;

namespace Prinerio.Storefront.Connector.Common.Migration
{
    public class MigrationInfo
    {
        public Guid Id { get; set; }
        public int Order { get; set; }
        public string DisplayName { get; set; }
        public DateTime? DateUtc { get; set; }
        public bool Migrated { get; set; }
        public bool MissingFromCode { get; set; }
    }
}
