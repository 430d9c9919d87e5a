// Stand-in for SQL Server's context connection, which exists only inside SQL Server:
// it prints each command and answers as a database with no matching rows.
namespace System.Data.SqlClient
{
    public class SqlConnection : IDisposable
    {
        /// <summary>
        /// Ignored here; the real class validates it.
        /// </summary>
        public SqlConnection(String connectionString)
        {
        }

        public void Open()
        {
        }

        public void Dispose()
        {
        }
    }

    public class SqlCommand
    {
        private String commandText;

        public SqlCommand(String commandText, SqlConnection connection)
        {
            this.commandText = commandText;
        }

        public Object ExecuteScalar()
        {
            Console.WriteLine(commandText);
            return DBNull.Value;
        }
    }
}
