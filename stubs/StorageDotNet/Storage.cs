// Stand-in for StorageDotNet: a small data access object over SqlClient. Parameters set with
// SetParams go to the next stored procedure call; the connection string is the "Storage" entry
// of the application's connectionStrings.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace StorageDotNet
{
    /// <summary>Runs stored procedures and queries against the store.</summary>
    public class Storage
    {
        private readonly List<SP_Param> pending_ = new List<SP_Param>();

        /// <summary>Creates the store access object; the tracer is the caller's.</summary>
        public Storage(object tracer)
        {
        }

        /// <summary>A stored procedure parameter.</summary>
        public class SP_Param
        {
            /// <summary>Creates a parameter.</summary>
            public SP_Param(string name, object value)
            {
                Name = name;
                Value = value;
            }

            /// <summary>Parameter name.</summary>
            public string Name { get; }

            /// <summary>Parameter value.</summary>
            public object Value { get; }
        }

        /// <summary>Adds a parameter to the next stored procedure call.</summary>
        public void SetParams(string name, object value)
        {
            pending_.Add(new SP_Param(name, value));
        }

        /// <summary>Runs a stored procedure with the parameters set before; returns the rows affected.</summary>
        public void CallSP(string procedure, out int rowsAffected)
        {
            SP_Param[] parameters = pending_.ToArray();
            pending_.Clear();
            rowsAffected = Run_(procedure, CommandType.StoredProcedure, parameters, c => c.ExecuteNonQuery());
        }

        /// <summary>Runs a stored procedure with the given parameters.</summary>
        public void CallSP(string procedure, params SP_Param[] parameters)
        {
            Run_(procedure, CommandType.StoredProcedure, parameters, c => c.ExecuteNonQuery());
        }

        /// <summary>The value of a column in the first row a stored procedure returns, or null.</summary>
        public object RenderValuesSP(string procedure, string column, params SP_Param[] parameters)
        {
            DataRow row = GetRows(procedure, column, parameters).FirstOrDefault();
            return row == null || row[column] is DBNull ? null : row[column];
        }

        /// <summary>The rows a stored procedure returns; the column must be among them.</summary>
        public DataRow[] GetRows(string procedure, string column, params SP_Param[] parameters)
        {
            DataTable table = Run_(procedure, CommandType.StoredProcedure, parameters, c =>
            {
                DataTable result = new DataTable();
                using (SqlDataAdapter adapter = new SqlDataAdapter(c))
                {
                    adapter.Fill(result);
                }
                return result;
            });
            if (!table.Columns.Contains(column))
            {
                throw new DataException(procedure + " returned no column " + column);
            }
            return table.Select();
        }

        /// <summary>The first value a query returns.</summary>
        public object RenderValue(string query)
        {
            return Run_(query, CommandType.Text, new SP_Param[0], c => c.ExecuteScalar());
        }

        private static T Run_<T>(string text, CommandType type, SP_Param[] parameters, Func<SqlCommand, T> run)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["Storage"];
            if (settings == null)
            {
                throw new InvalidOperationException("No \"Storage\" connection string is configured");
            }
            using (SqlConnection connection = new SqlConnection(settings.ConnectionString))
            using (SqlCommand command = new SqlCommand(text, connection) { CommandType = type })
            {
                foreach (SP_Param parameter in parameters)
                {
                    string name = parameter.Name.StartsWith("@") ? parameter.Name : "@" + parameter.Name;
                    command.Parameters.AddWithValue(name, parameter.Value ?? DBNull.Value);
                }
                connection.Open();
                return run(command);
            }
        }
    }
}
