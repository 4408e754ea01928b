using System.Data;

namespace Prinerio.Storefront.Connector.Common
{
    public interface IConnectionFactory
    {
        /// <summary>
        /// Gives an open connection; the caller disposes it.
        /// </summary>
        IDbConnection CreateAndOpen(string connectionString);
    }
}
