/*
 * Creates a SQL Server connection and opens it before returning it; the caller owns the connection
 * and disposes it.
 */
using System.Data;
using System.Data.SqlClient;

namespace Prinerio.Storefront.Connector.Common
{
    public class SqlConnectionFactory : IConnectionFactory
    {
        public IDbConnection CreateAndOpen(string connectionString)
        {
            var connection = new SqlConnection(connectionString);
            connection.Open();
            return connection;
        }
    }
}
