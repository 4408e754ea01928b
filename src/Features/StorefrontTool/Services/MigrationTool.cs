/*
 * Lists the migrations known to IMigrationEngine as table rows and lets an administrator run them
 * one at a time or all at once. Rows enables a row's Up only after its predecessor is migrated,
 * and Down only when no later one is, with neighbours taken in the order GetAllMigrations returns
 * them. Each direction's buttons share one activity id, and each carries its migration id as
 * custom data, which MigrateUp and MigrateDown parse back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prinerio.Storefront.Connector.Common.Migration;
using Prinerio.Storefront.Connector.Tooling;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontTool.Services
{
    public class MigrationTool : IStorefrontTool
    {
        private readonly IMigrationEngine _migrationEngine;
        public string Name { get; } = "Migration";
        /// <summary>
        /// Priority 100 puts this tab before StagingTool's 110.
        /// </summary>
        public int Priority { get; } = 100;

        public MigrationTool(IMigrationEngine migrationEngine)
        {
            _migrationEngine = migrationEngine;
        }

        public string IframeUrl { get; }

        public string Tab { get; } = "Migration";

        public Dictionary<string, string> Output()
        {
            return new Dictionary<string, string>();
        }

        public IEnumerable<string> Headers()
        {
            return new List<string>
            {
                "Order",
                "Display name",
                "Date migrated",
                "Migrated",
                "Up",
                "Down"
            };
        }

        public IEnumerable<Row> Rows()
        {
            var migrations = _migrationEngine.GetAllMigrations().ToArray();

            var result = new List<Row>();

            for (var i = 0; i < migrations.Length; i++)
            {
                var migration = migrations[i];
                // The first migration has no predecessor, so it counts as following a migrated
                // one.
                var previousMigrated = i > 0 ? migrations[i - 1].Migrated : true;
                // Example: for Done, Done, Waiting, Waiting, Up is enabled only on the third row
                // and Down only on the second.
                var noNextMigrated = !migrations.Skip(i+1).Any(x => x.Migrated);
                // A migration missing from code shows that status whatever its migrated flag.
                var status = migration.MissingFromCode
                    ? "Missing from code"
                    :  migration.Migrated ? "Done" : "Waiting";

                result.Add(new Row(new List<Column>
                {
                    new Column(migration.Order.ToString()),
                    new Column(migration.DisplayName),
                    new Column(migration.DateUtc.ToString()),
                    new Column(status),
                    new Column(new Activity
                    {
                        Id = new Guid("DE35FFB4-8ED5-4235-B0DF-0A06F512087A"),
                        Name = "Up",
                        Icon = "epi-cmsButton-Add",
                        Enabled = !migration.Migrated && previousMigrated,
                        Action = MigrateUp,
                        CustomData = migration.Id.ToString()
                    }),
                    new Column(new Activity
                    {
                        Id = new Guid("1C040C0B-FACE-4FD8-AB2F-D71117CAE74B"),
                        Name = "Down",
                        Icon = "epi-cmsButton-warning",
                        Enabled = migration.Migrated && noNextMigrated,
                        Action = MigrateDown,
                        CustomData = migration.Id.ToString()
                    })
                }));
            }

            return result;
        }

        public IEnumerable<Activity> Activities()
        {
            return new List<Activity>
            {
                new Activity
                {
                    Id = new Guid("19B3FDE6-13C2-49A4-8861-1CA1A6D41107"),
                    Name = "Up all",
                    Icon = "epi-cmsButton-Add",
                    Enabled = _migrationEngine.GetAllMigrations().Any(x => !x.Migrated),
                    Action = MigrateAll
                }
            };
        }

        /// <summary>
        /// Engine results map to Success or Failed in Message only; Error is never set here, so
        /// failures appear as a plain message.
        /// </summary>
        public ActivityResult MigrateAll(string customData)
        {
            var result = _migrationEngine.UpAll();

            return new ActivityResult
            {
                Message = result ? "Success" : "Failed"
            };
        }

        public ActivityResult MigrateUp(string customData)
        {
            // Guid.Parse throws FormatException when customData is not a GUID string.
            var result = _migrationEngine.Up(Guid.Parse(customData));

            return new ActivityResult
            {
                Message = result ? "Success" : "Failed"
            };
        }

        public ActivityResult MigrateDown(string customData)
        {
            var result = _migrationEngine.Down(Guid.Parse(customData));

            return new ActivityResult
            {
                Message = result ? "Success" : "Failed"
            };
        }
    }
}
