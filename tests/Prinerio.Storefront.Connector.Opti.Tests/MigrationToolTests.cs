/*
 * Drives the migration tool directly through its rows and activities. Test migrations are
 * registered as IMigration singletons, and run state is kept in the key-value storage. Create
 * builds a full provider per call and sets it as the global ServiceLocator. It then returns the
 * single MigrationTool among the registered tools, plus the storage, so a test can seed stored
 * records before reading the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.ServiceLocation;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Prinerio.Storefront.Connector.Common.Migration;
using Prinerio.Storefront.Connector.Opti.Features;
using Prinerio.Storefront.Connector.Opti.Features.StorefrontTool.Services;
using Prinerio.Storefront.Connector.Tooling;
using Prinerio.Storefront.Example;
using Xunit;

namespace Prinerio.Storefront.Connector.Opti.Tests
{
    public class MigrationToolTests
    {
        private class TestMigration : IMigration
        {
            public TestMigration(int order, bool fails = false)
            {
                Order = order;
                Fails = fails;
                // Id depends only on order, so order 3 gives 00000003-0000-0000-0000-000000000000.
                // Ids are therefore distinct and never Guid.Empty for orders above zero.
                Id = new Guid(order, 0, 0, new byte[8]);
            }

            public Guid Id { get; }
            public int Order { get; }
            public bool Fails { get; set; }
            public string DisplayName => "Migration " + Order;
            public int Ups { get; private set; }

            public void Up()
            {
                if (Fails) throw new InvalidOperationException("fails");
                Ups++;
            }

            public void Down()
            {
            }
        }

        private static (MigrationTool Tool, IKeyValueStorage Storage) Create(params IMigration[] migrations)
        {
            var services = new ServiceCollection();
            services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
            services.AddOptimizelyStandIn();
            foreach (var migration in migrations)
            {
                // Type inference makes each instance an IMigration registration, so all of them
                // are resolved together.
                services.AddSingleton(migration);
            }

            services.AddPrinerioStorefront(new ExampleBootstrapper());
            var provider = services.BuildServiceProvider();
            ServiceLocator.SetServiceProvider(provider);
            return (provider.GetServices<IStorefrontTool>().OfType<MigrationTool>().Single(), provider.GetRequiredService<IKeyValueStorage>());
        }

        /// <summary>
        /// Reduces each row to columns 1, 3, 4 and 5, showing activities as on or off by Enabled.
        /// The assertions read these as name, status and two action switches.
        /// </summary>
        private static string[][] Table(MigrationTool tool) => tool.Rows()
            .Select(row => row.Columns.Select(c => c.Activity == null ? c.Text : c.Activity.Enabled ? "on" : "off").ToArray())
            .Select(cells => new[] { cells[1], cells[3], cells[4], cells[5] })
            .ToArray();

        [Fact]
        public void UpAndDownFollowRunOrderAndUpAllStopsAtFailure()
        {
            var third = new TestMigration(3);
            var second = new TestMigration(2, fails: true);
            // Registered out of order to show that rows are sorted by Order.
            var (tool, storage) = Create(third, new TestMigration(1), second);
            // Stores a migrated record that has no migration in code.
            storage.Set("Migration:" + Guid.Empty, "{\"Id\":\"00000000-0000-0000-0000-000000000000\",\"Order\":9,\"DisplayName\":\"Gone\",\"Migrated\":true}");

            // Up all runs 1, stops at the failing 2 and never reaches 3. Afterwards only the next
            // waiting migration can go up, and only the stored Gone row can go down.
            Assert.Equal("Failed", tool.Activities().Single().Action(null).Message);
            Assert.Equal(0, third.Ups);
            Assert.Equal(new[]
            {
                new[] { "Migration 1", "Done", "off", "off" },
                new[] { "Migration 2", "Waiting", "on", "off" },
                new[] { "Migration 3", "Waiting", "off", "off" },
                new[] { "Gone", "Missing from code", "off", "on" }
            }, Table(tool));

            second.Fails = false;
            Assert.Equal("Success", tool.MigrateUp(second.Id.ToString()).Message);
            Assert.Equal(new[] { "Done", "off", "off" }, Table(tool)[1].Skip(1));
            Assert.Equal("on", Table(tool)[2][2]);
            // The record missing from code cannot be migrated down.
            Assert.Equal("Failed", tool.MigrateDown(Guid.Empty.ToString()).Message);
            Assert.Equal("Success", tool.MigrateDown(second.Id.ToString()).Message);
            Assert.Equal("Waiting", Table(tool)[1][1]);
        }
    }
}
