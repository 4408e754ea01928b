using Prinerio.Storefront.Connector.Opti;

namespace Prinerio.Storefront.Example
{
    /// <summary>
    /// A scheduled import job whose module is named on the command line.
    /// </summary>
    public class ExampleImportJob : StorefrontJobBase
    {
        private readonly string _moduleName;

        public ExampleImportJob(string moduleName)
        {
            _moduleName = moduleName;
        }

        protected override string ModuleName => _moduleName;
    }
}
