// Stand-in for SQL Server, which these machines cannot have: the System.Data.SqlClient classes
// with the members that the data code calls, handing the T-SQL to a SQLite file through
// Microsoft.Data.Sqlite. The connection string's Data Source names that file. TSql.cs carries the
// statements over to SQLite.
namespace System.Data.SqlClient
{
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Data.Sqlite;

    public class SqlConnection : IDisposable
    {
        public SqlConnection(string connectionString)
        {
            var settings = new DbConnectionStringBuilder { ConnectionString = connectionString };
            // Only Data Source is read, as the SQLite file to open; every other connection-string
            // key is ignored, unlike SqlClient, which acts on them.
            Inner = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = (string)settings["Data Source"] }.ToString());
        }

        internal SqliteConnection Inner { get; }

        public ConnectionState State => Inner.State;

        public void Open()
        {
            Inner.Open();
        }

        public SqlTransaction BeginTransaction()
        {
            return new SqlTransaction(Inner.BeginTransaction());
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public class SqlTransaction : IDisposable
    {
        internal SqlTransaction(SqliteTransaction inner)
        {
            Inner = inner;
        }

        internal SqliteTransaction Inner { get; }

        public void Commit()
        {
            Inner.Commit();
        }

        public void Rollback()
        {
            Inner.Rollback();
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public class SqlParameter
    {
        public SqlParameter(string parameterName, SqlDbType dbType)
        {
            ParameterName = parameterName;
            SqlDbType = dbType;
        }

        /// <summary>
        /// The SqlDbType is left at its default here, unlike SqlClient, which infers it from the
        /// value's type.
        /// </summary>
        public SqlParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public string ParameterName { get; set; }
        public SqlDbType SqlDbType { get; set; }
        public object Value { get; set; }

        /// <summary>
        /// The table type of a structured parameter, such as "Forms2026.1099-DIV_tbl".
        /// </summary>
        public string TypeName { get; set; }
    }

    public class SqlParameterCollection : List<SqlParameter>
    {
        public new SqlParameter Add(SqlParameter parameter)
        {
            base.Add(parameter);
            return parameter;
        }

        public SqlParameter AddWithValue(string parameterName, object value)
        {
            return Add(new SqlParameter(parameterName, value));
        }
    }

    public class SqlCommand : IDisposable
    {
        public SqlConnection Connection { get; set; }
        public SqlTransaction Transaction { get; set; }
        /// <summary>
        /// Run never reads CommandType, so StoredProcedure is not honored here, unlike SqlClient,
        /// where it makes CommandText the name of a procedure to call.
        /// </summary>
        public CommandType CommandType { get; set; }
        public string CommandText { get; set; }
        public SqlParameterCollection Parameters { get; } = new SqlParameterCollection();

        public int ExecuteNonQuery()
        {
            return Run(command => command.ExecuteNonQuery());
        }

        /// <summary>
        /// Runs the statement on SQLite: each structured parameter becomes a temporary table with
        /// its table type's columns, filled with the rows converted to the declared types, and is
        /// dropped again afterwards.
        /// </summary>
        internal T Run<T>(Func<SqliteCommand, T> execute)
        {
            var sql = TSql.Translate(CommandText);
            // When the translation gives null, nothing is run and default is returned (0 for
            // ExecuteNonQuery), unlike SqlClient, which sends the command to the server.
            if (sql == null)
            {
                return default;
            }
            var tables = new List<string>();
            try
            {
                foreach (var parameter in Parameters.Where(q => q.SqlDbType == SqlDbType.Structured))
                {
                    var table = "temp.[" + parameter.ParameterName + "]";
                    tables.Add(table);
                    FillTableParameter(table, parameter);
                    sql = TSql.ReplaceParameter(sql, parameter.ParameterName, table);
                }
                using var command = NewCommand(sql);
                foreach (var parameter in Parameters.Where(q => q.SqlDbType != SqlDbType.Structured))
                {
                    var name = parameter.ParameterName.StartsWith("@") ? parameter.ParameterName : "@" + parameter.ParameterName;
                    command.Parameters.AddWithValue(name, parameter.Value ?? DBNull.Value);
                }
                return execute(command);
            }
            finally
            {
                foreach (var table in tables)
                {
                    Execute("DROP TABLE IF EXISTS " + table);
                }
            }
        }

        private void FillTableParameter(string table, SqlParameter parameter)
        {
            var typeName = parameter.TypeName.Replace("[", "").Replace("]", "");
            var columns = new List<(string Name, string Type)>();
            using var info = NewCommand("SELECT name, type FROM pragma_table_info(@type) ORDER BY cid");
            info.Parameters.AddWithValue("@type", typeName);
            using (var reader = info.ExecuteReader())
            {
                while (reader.Read())
                {
                    columns.Add((reader.GetString(0), reader.GetString(1)));
                }
            }
            Execute($"CREATE TABLE {table} ({string.Join(", ", columns.Select(q => $"[{q.Name}] {q.Type}"))})");

            // The rows are matched to the table type by position, as SQL Server does.
            var rows = (DataTable)parameter.Value;
            using var insert = NewCommand($"INSERT INTO {table} VALUES ({string.Join(", ", columns.Select((q, i) => "@p" + i))})");
            foreach (DataRow row in rows.Rows)
            {
                insert.Parameters.Clear();
                for (int i = 0; i < columns.Count; i++)
                {
                    insert.Parameters.AddWithValue("@p" + i, ToDeclaredType(row[i], columns[i].Type, rows.Locale));
                }
                insert.ExecuteNonQuery();
            }
        }

        private static object ToDeclaredType(object value, string declaredType, CultureInfo culture)
        {
            if (value == null || value is DBNull)
            {
                return DBNull.Value;
            }
            return Convert.ChangeType(value, TSql.ClrType(declaredType), culture);
        }

        private void Execute(string sql)
        {
            using var command = NewCommand(sql);
            command.ExecuteNonQuery();
        }

        private SqliteCommand NewCommand(string sql)
        {
            var command = Connection.Inner.CreateCommand();
            command.Transaction = Transaction?.Inner;
            command.CommandText = sql;
            return command;
        }

        public void Dispose()
        {
        }
    }

    public class SqlDataAdapter : IDisposable
    {
        private readonly SqlCommand _command;

        public SqlDataAdapter(SqlCommand command)
        {
            _command = command;
        }

        /// <summary>
        /// Adds the first result set to the data set as a table whose columns are typed by their
        /// declared SQL type.
        /// </summary>
        public int Fill(DataSet dataSet)
        {
            return _command.Run(command =>
            {
                var table = new DataTable("Table");
                using (var reader = command.ExecuteReader())
                {
                    var types = new Type[reader.FieldCount];
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        types[i] = TSql.ClrType(reader.GetDataTypeName(i));
                        table.Columns.Add(reader.GetName(i), types[i]);
                    }
                    while (reader.Read())
                    {
                        var values = new object[reader.FieldCount];
                        for (int i = 0; i < values.Length; i++)
                        {
                            values[i] = reader.IsDBNull(i) ? DBNull.Value : Convert.ChangeType(reader.GetValue(i), types[i], CultureInfo.InvariantCulture);
                        }
                        table.Rows.Add(values);
                    }
                }
                dataSet.Tables.Add(table);
                return table.Rows.Count;
            });
        }

        public void Dispose()
        {
        }
    }
}
