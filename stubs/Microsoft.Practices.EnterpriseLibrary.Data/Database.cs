// Stand-in for Enterprise Library's Data Access block (Microsoft.Practices.EnterpriseLibrary.Data),
// which can't be had here: only the members the site calls, handing the work to MySqlConnector.
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        /// <summary>Creates the database named by a connection string of the configuration file.</summary>
        public static Database CreateDatabase(string name)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
            if (settings == null)
                throw new ConfigurationErrorsException("The connection string '" + name + "' is not configured.");
            return new Database(settings.ConnectionString);
        }
    }

    public class Database
    {
        private readonly string connectionString;

        public Database(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// A command for the stored procedure. When values are given, the procedure's parameters are
        /// discovered from the server and the values assigned to them in order.
        /// </summary>
        public DbCommand GetStoredProcCommand(string storedProcedureName, params object[] parameterValues)
        {
            MySqlCommand command = new MySqlCommand(storedProcedureName);
            command.CommandType = CommandType.StoredProcedure;
            if (parameterValues == null || parameterValues.Length == 0)
                return command;

            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                command.Connection = connection;
                MySqlCommandBuilder.DeriveParameters(command);
                command.Connection = null;
            }
            for (int i = 0; i < parameterValues.Length; i++)
                command.Parameters[i].Value = parameterValues[i] ?? DBNull.Value;
            return command;
        }

        public DataSet ExecuteDataSet(DbCommand command)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                command.Connection = connection;
                DataSet dataSet = new DataSet();
                new MySqlDataAdapter((MySqlCommand)command).Fill(dataSet);
                command.Connection = null;
                return dataSet;
            }
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                command.Connection = connection;
                int rows = command.ExecuteNonQuery();
                command.Connection = null;
                return rows;
            }
        }
    }
}
