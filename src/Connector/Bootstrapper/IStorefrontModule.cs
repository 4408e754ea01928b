using Prinerio.Storefront.Connector.Diagnostics;
using StructureMap;

namespace Prinerio.Storefront.Connector.Bootstrapper
{
    /// <summary>
    /// An import that a site registers; a job runs it by name.
    /// </summary>
    public interface IStorefrontModule
    {
        string Name { get; }
        void Run(IContainer moduleContainer, IRuntimeProfilingItem profilingItem);
    }
}
