// Stand-in for SQL Server: opens SQLite and translates, at command time, the T-SQL that the add-on sends.
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Prinerio.Storefront.Connector.Common;

namespace Prinerio.Storefront.Hosting
{
    public class SqliteConnectionFactory : IConnectionFactory
    {
        public IDbConnection CreateAndOpen(string connectionString)
        {
            var connection = new TranslatingConnection(connectionString);
            connection.Open();
            return connection;
        }
    }

    public class TranslatingConnection : SqliteConnection
    {
        public TranslatingConnection(string connectionString) : base(connectionString)
        {
        }

        public override void Open()
        {
            base.Open();
            // DATALENGTH of an nvarchar is its size in UTF-16 bytes.
            CreateFunction("DATALENGTH", (string value) => value == null ? (long?)null : Encoding.Unicode.GetByteCount(value));
        }

        public override SqliteCommand CreateCommand() => new TranslatingCommand { Connection = this };
    }

    public class TranslatingCommand : SqliteCommand
    {
        /// <summary>
        /// Only the table name is captured and the schema in the check is dropped. Text whose guard
        /// is in any other form goes to SQLite with its IF still in place.
        /// </summary>
        private static readonly Regex Guard = new Regex(@"^\s*IF OBJECT_ID\(N'\[\w+\]\.\[(\w+)\]', N'U'\) IS NOT NULL\s*BEGIN(.*)END\s*$", RegexOptions.Singleline);
        private static readonly Regex Top = new Regex(@"\bTOP \((@\w+)\)");
        private static readonly Regex NextSelect = new Regex(@"(?<=\S)(\s*\n\s*)(?=SELECT\b)");
        private static readonly Regex Schema = new Regex(@"^\s*(CREATE|DROP) SCHEMA \[\w+\]\s*$", RegexOptions.Multiline);

        public override string CommandText
        {
            get => base.CommandText;
            set => base.CommandText = Translate(value);
        }

        private string Translate(string sql)
        {
            var guard = Guard.Match(sql);
            if (guard.Success)
            {
                // The body runs only when the table exists; otherwise the command gives no rows.
                sql = TableExists(guard.Groups[1].Value) ? guard.Groups[2].Value : "SELECT NULL WHERE 0";
            }

            var top = Top.Match(sql);
            if (top.Success)
            {
                // LIMIT is added to the end of the whole text. It therefore limits whichever
                // statement comes last, which is the TOP query only when that query is last.
                sql = Top.Replace(sql, string.Empty) + " LIMIT " + top.Groups[1].Value;
            }

            // T-SQL needs no separator between statements; SQLite does.
            sql = NextSelect.Replace(Schema.Replace(sql, string.Empty), ";$1")
                .Replace("[storefront].", string.Empty)
                .Replace("INT IDENTITY(1,1) NOT NULL PRIMARY KEY", "INTEGER PRIMARY KEY AUTOINCREMENT")
                .Replace("NVARCHAR(MAX)", "TEXT");

            return string.IsNullOrWhiteSpace(sql) ? "SELECT NULL WHERE 0" : sql;
        }

        private bool TableExists(string table)
        {
            using (var command = new SqliteCommand("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = $name", Connection))
            {
                command.Parameters.AddWithValue("$name", table);
                return (long)command.ExecuteScalar() > 0;
            }
        }
    }
}
