// Stand-in for the CMS sign-in: every request is signed in as an admin in the CmsAdmins role.
using System.Security.Claims;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Prinerio.Storefront.Hosting
{
    public class CmsAdminAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
    {
        public const string SchemeName = "CmsStandIn";

        public CmsAdminAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder)
            : base(options, logger, encoder)
        {
        }

        /// <summary>
        /// Nothing from the request is read; every caller gets the same admin principal. The CMS
        /// sign-in authenticates only users with a valid login.
        /// </summary>
        protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "admin"), new Claim(ClaimTypes.Role, "CmsAdmins") }, SchemeName);
            return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), SchemeName)));
        }
    }

    public static class CmsSignInServiceCollectionExtensions
    {
        public static IServiceCollection AddCmsSignInStandIn(this IServiceCollection services)
        {
            services.AddAuthentication(CmsAdminAuthenticationHandler.SchemeName)
                .AddScheme<AuthenticationSchemeOptions, CmsAdminAuthenticationHandler>(CmsAdminAuthenticationHandler.SchemeName, null);
            services.AddAuthorization();
            return services;
        }
    }
}
