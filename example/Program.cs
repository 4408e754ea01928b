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
using Prinerio.Storefront.Connector.Opti;
using Prinerio.Storefront.Example;
using Prinerio.Storefront.Hosting;

var builder = WebApplication.CreateBuilder(args);

BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(StorefrontInit).Assembly));

builder.Services.AddOptimizelyStandIn();
builder.Services.AddCmsSignInStandIn();
builder.Services.AddSingleton<IConnectionFactory, SqliteConnectionFactory>();
builder.Services.AddTransient<IMigration, CreateStagingTablesMigration>();
builder.Services.AddControllersWithViews().AddApplicationPart(typeof(StorefrontInit).Assembly);
builder.Services.AddPrinerioStorefront(new ExampleBootstrapper());

var app = builder.Build();
ServiceLocator.SetServiceProvider(app.Services);

app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.MapGet("/", () =>
{
    var items = typeof(StorefrontInit).Assembly.GetTypes()
        .Where(x => typeof(IMenuProvider).IsAssignableFrom(x) && x.IsDefined(typeof(MenuProviderAttribute), false))
        .SelectMany(x => ((IMenuProvider)System.Activator.CreateInstance(x)).GetMenuItems());
    var links = string.Join("", items.Select(x => $"<li><a href=\"{WebUtility.HtmlEncode(x.Url)}\">{WebUtility.HtmlEncode(x.Text)}</a></li>"));
    return Results.Content($"<!DOCTYPE html><html><body><h1>Admin</h1><ul>{links}</ul></body></html>", "text/html");
});

app.Run();

public partial class Program
{
}
