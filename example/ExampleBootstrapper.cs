/*
 * The bootstrapper handed to the storefront registration in Program; it declares no members of its
 * own.
 */
using Prinerio.Storefront.Connector.Bootstrapper;

namespace Prinerio.Storefront.Example
{
    public class ExampleBootstrapper : IStorefrontBootstrapper
    {
    }
}
