/*
 * Tracks and runs the migrations. The migrations from code are sorted by Order once. Each Up is
 * recorded as JSON under Migration: plus its Id in the key-value storage, and each Down sets that
 * value to null. Up and Down run one migration through Run, which turns a missing Id or any
 * exception into a logged false, and UpAll applies the pending ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Newtonsoft.Json;
using Prinerio.Storefront.Connector.Common.Migration;
using Prinerio.Storefront.Connector.Logging;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontTool.Services
{
    /// <summary>
    /// Runs the migrations in code by ascending Order and keeps which ran, and when, in the
    /// key-value storage, one key per migration.
    /// </summary>
    public class MigrationEngine : IMigrationEngine
    {
        private const string KeyPrefix = "Migration:";

        private readonly IMigration[] _migrations;
        private readonly IKeyValueStorage _keyValueStorage;
        private readonly ILog _log;

        public MigrationEngine(IEnumerable<IMigration> migrations, IKeyValueStorage keyValueStorage, IStorefrontLoggerFactory loggerFactory)
        {
            // OrderBy is stable, so migrations with equal Order keep the order of the sequence.
            _migrations = migrations.OrderBy(x => x.Order).ToArray();
            _keyValueStorage = keyValueStorage ?? throw new ArgumentNullException(nameof(keyValueStorage));
            _log = loggerFactory.ProgressLog;
        }

        /// <summary>
        /// Lists every migration in code, in Order order, each marked migrated with its date when a
        /// record exists. After them come the recorded migrations no longer in code, sorted by
        /// their stored Order. Two records holding the same Id make ToDictionary throw.
        /// </summary>
        public IEnumerable<MigrationInfo> GetAllMigrations()
        {
            // A key whose value is null was migrated down again.
            var recorded = _keyValueStorage.GetAll()
                .Where(x => x.Key.StartsWith(KeyPrefix, StringComparison.Ordinal) && x.Value != null)
                .Select(x => JsonConvert.DeserializeObject<MigrationInfo>(x.Value))
                .ToDictionary(x => x.Id);

            var inCode = _migrations.Select(migration =>
            {
                recorded.TryGetValue(migration.Id, out var info);
                return new MigrationInfo
                {
                    Id = migration.Id,
                    Order = migration.Order,
                    DisplayName = migration.DisplayName,
                    DateUtc = info?.DateUtc,
                    Migrated = info != null
                };
            }).ToList();

            var missingFromCode = recorded.Values
                .Where(x => _migrations.All(migration => migration.Id != x.Id))
                .OrderBy(x => x.Order)
                .Select(x =>
                {
                    // The records are deserialized fresh on each call, so setting this flag
                    // changes nothing in storage.
                    x.MissingFromCode = true;
                    return x;
                });

            return inCode.Concat(missingFromCode).ToList();
        }

        public bool Up(Guid id)
        {
            return Run(id, migration =>
            {
                migration.Up();
                // The record is written only after Up returns; if Up throws, nothing is stored and
                // the migration stays pending.
                _keyValueStorage.Set(KeyPrefix + id, JsonConvert.SerializeObject(new MigrationInfo
                {
                    Id = migration.Id,
                    Order = migration.Order,
                    DisplayName = migration.DisplayName,
                    DateUtc = DateTime.UtcNow,
                    Migrated = true
                }));
            });
        }

        public bool Down(Guid id)
        {
            return Run(id, migration =>
            {
                migration.Down();
                // GetAllMigrations reads a null value as not migrated; Down does not check that
                // the migration had run.
                _keyValueStorage.Set(KeyPrefix + id, null);
            });
        }

        /// <summary>
        /// Runs the pending migrations in order and stops at the first that fails.
        /// </summary>
        public bool UpAll()
        {
            // All stops at the first false, so the later pending migrations are not tried. Records
            // missing from code carry the Migrated value that Up wrote, true, and are skipped.
            return GetAllMigrations().Where(x => !x.Migrated).All(x => Up(x.Id));
        }

        /// <summary>
        /// Exceptions from the action never escape: an unknown Id or a thrown exception is logged
        /// and yields false, so callers learn only success or failure.
        /// </summary>
        private bool Run(Guid id, Action<IMigration> action)
        {
            var migration = _migrations.FirstOrDefault(x => x.Id == id);
            if (migration == null)
            {
                _log.Error($"Migration {id} is not in code.");
                return false;
            }

            try
            {
                action(migration);
                return true;
            }
            catch (Exception e)
            {
                _log.Error($"Migration {migration.DisplayName} failed.", e);
                return false;
            }
        }
    }
}
