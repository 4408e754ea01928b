using StructureMap;

namespace Prinerio.Storefront.Connector.Bootstrapper
{
    /// <summary>
    /// The site's entry point into the storefront; its assembly is scanned by convention.
    /// </summary>
    public interface IStorefrontBootstrapper
    {
    }

    /// <summary>
    /// Registers a project's services in the global container and in each module's container.
    /// </summary>
    public interface IProjectDependencyRegistration
    {
        void RegisterDependenciesInGlobalContainer(ConfigurationExpression configuration);
        void RegisterDependenciesInModuleContainer(RegistrationContext context);
    }

    public class RegistrationContext
    {
        public RegistrationContext(ConfigurationExpression configurationExpression)
        {
            ConfigurationExpression = configurationExpression;
        }

        public ConfigurationExpression ConfigurationExpression { get; }
    }
}
