/*
 * Checks an import job's early guards and the text profiling report. The constructor configures
 * two sites with hosts and registers a RefusingLicenseService, so the job stops at the licence
 * check. The report test builds a profiling tree by hand and renders it with the renderer resolved
 * from StorefrontInit.Container.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EPiServer.ServiceLocation;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Prinerio.Storefront.Connector.Diagnostics;
using Prinerio.Storefront.Connector.Licensing;
using Prinerio.Storefront.Example;
using Prinerio.Storefront.Hosting;
using Xunit;

namespace Prinerio.Storefront.Connector.Opti.Tests
{
    public class ImportJobTests
    {
        public ImportJobTests()
        {
            var services = new ServiceCollection();
            // The hosts mix a port, upper case, a www prefix, an unparsable value and a path, to
            // show how they are normalised for the licence message.
            services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Sites:0:Name"] = "Shop",
                ["Sites:0:Hosts:0"] = "www.Shop.test:8080",
                ["Sites:0:Hosts:1"] = "http://[bad",
                ["Sites:1:Name"] = "Outlet",
                ["Sites:1:Hosts:0"] = "https://outlet.test/path"
            }).Build());
            services.AddOptimizelyStandIn();
            services.AddSingleton<ILicenseService, RefusingLicenseService>();
            services.AddPrinerioStorefront(new ExampleBootstrapper());
            ServiceLocator.SetServiceProvider(services.BuildServiceProvider());
        }

        [Fact]
        public void JobNeedsModuleNameThenStopsAtLicenceForTheSitesHosts()
        {
            // An empty module name fails before any licence check is reached.
            Assert.Equal("ModuleName is invalid", Assert.Throws<NotSupportedException>(() => new ExampleImportJob("").Execute()).Message);

            var refusal = Assert.Throws<LicenseException>(() => new ExampleImportJob("Catalog").Execute());
            // Hosts come out lower case without www, port or path, the unparsable one is left out,
            // and sites keep their configured order.
            Assert.EndsWith("hosts: shop.test, outlet.test", refusal.Message);
        }

        [Fact]
        public void ReportShowsEachItemsStepsAndFailures()
        {
            var root = new ProfilingItem("Catalog");
            var stage = root.CreateChild("Categories");
            stage.MonitorStep(() => { });
            // A failing step rethrows its exception and is still counted as a step and a failure.
            Assert.Throws<InvalidOperationException>(() => stage.MonitorStep(() => throw new InvalidOperationException("bad node")));

            var writer = new StringWriter();
            StorefrontInit.Container.GetInstance<IReportRenderer>().RenderReport(root, writer);

            var lines = writer.ToString().Split(Environment.NewLine);
            // The root made no steps itself, so its counts stay zero. Children are indented two
            // spaces, and their failure messages four spaces with an exclamation mark.
            Assert.StartsWith("Catalog: 0 steps, 0 failed", lines[0]);
            Assert.StartsWith("  Categories: 2 steps, 1 failed", lines[1]);
            Assert.Equal("    ! bad node", lines[2]);
        }
    }
}
