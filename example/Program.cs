/*
 * Hosts the storefront add-on in a web app. It registers the host's services and then does one of
 * two things: from the command line it runs one import job and exits with 0 or 1, and otherwise it
 * serves the controllers plus a root page that lists the admin menu links.
 */
using System.Linq;
using System.Net;
using EPiServer.ServiceLocation;
using EPiServer.Shell.Navigation;
using log4net.Config;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Prinerio.Storefront.Connector.Common;
using Prinerio.Storefront.Connector.Common.Migration;
using Prinerio.Storefront.Connector.Licensing;
using Prinerio.Storefront.Connector.Opti;
using Prinerio.Storefront.Example;
using Prinerio.Storefront.Hosting;

var builder = WebApplication.CreateBuilder(args);

BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(StorefrontInit).Assembly));

builder.Services.AddOptimizelyStandIn();
builder.Services.AddCmsSignInStandIn();
// This is registered before the storefront's services, so AddStorefrontDependencies, which only
// try-adds a connection factory, keeps this one.
builder.Services.AddSingleton<IConnectionFactory, SqliteConnectionFactory>();
builder.Services.AddSingleton<ILicenseService, RefusingLicenseService>();
builder.Services.AddTransient<IMigration, CreateStagingTablesMigration>();
builder.Services.AddControllersWithViews().AddApplicationPart(typeof(StorefrontInit).Assembly);
builder.Services.AddPrinerioStorefront(new ExampleBootstrapper());

var app = builder.Build();
// The catalog lookups, writers and media transformers resolve platform services through
// ServiceLocator.Current in their constructors, so this must be set before any of them is built,
// the job path included.
ServiceLocator.SetServiceProvider(app.Services);

// "job <module>" runs one scheduled job once, as the host's scheduler would, instead of serving.
if (args.Length > 0 && args[0] == "job")
{
    try
    {
        // A missing module name becomes the empty string; the job's result is printed and the
        // process exits with 0, while any exception prints only its message and exits with 1.
        System.Console.WriteLine(new ExampleImportJob(args.Length > 1 ? args[1] : string.Empty).Execute());
        return 0;
    }
    catch (System.Exception e)
    {
        System.Console.Error.WriteLine(e.Message);
        return 1;
    }
}

app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.MapGet("/", () =>
{
    // On each request, every type in that assembly that implements IMenuProvider and carries
    // MenuProviderAttribute directly is created through its parameterless constructor, and the
    // items of all of them are flattened into one list.
    var items = typeof(StorefrontInit).Assembly.GetTypes()
        .Where(x => typeof(IMenuProvider).IsAssignableFrom(x) && x.IsDefined(typeof(MenuProviderAttribute), false))
        .SelectMany(x => ((IMenuProvider)System.Activator.CreateInstance(x)).GetMenuItems());
    // The URL and the text are HTML-encoded so that menu values cannot break the markup.
    var links = string.Join("", items.Select(x => $"<li><a href=\"{WebUtility.HtmlEncode(x.Url)}\">{WebUtility.HtmlEncode(x.Text)}</a></li>"));
    return Results.Content($"<!DOCTYPE html><html><body><h1>Admin</h1><ul>{links}</ul></body></html>", "text/html");
});

app.Run();
return 0;

public partial class Program
{
}
