// Part of the SQL Server stand-in (see SqlClient.cs): carries the T-SQL forms that the data code
// and the schema use over to SQLite with the same meaning.
namespace System.Data.SqlClient
{
    using System.Text.RegularExpressions;

    internal static class TSql
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        /// <summary>
        /// The SQLite form of a statement, or null for one that SQLite needs no counterpart of
        /// (CREATE SCHEMA).
        /// </summary>
        public static string Translate(string sql)
        {
            if (Regex.IsMatch(sql, @"^\s*(--[^\n]*\n\s*)*CREATE\s+SCHEMA\b", Options))
            {
                return null;
            }

            // The columns of a table type, in their order, come from the table that stands for it.
            if (Regex.IsMatch(sql, @"\bsys\.table_types\b", Options))
            {
                var typeName = Regex.Match(sql, @"\btt\.name\s*=\s*(@\w+)", Options).Groups[1].Value;
                var schemaName = Regex.Match(sql, @"\bs\.name\s*=\s*(@\w+)", Options).Groups[1].Value;
                return $"SELECT name AS ColumnName FROM pragma_table_info({schemaName} || '.' || {typeName}) ORDER BY cid";
            }

            // A table type is kept as an empty table of the same name.
            sql = Regex.Replace(sql, @"\bCREATE\s+TYPE\s+(\S+)\s+AS\s+TABLE\b", "CREATE TABLE $1", Options);

            // [Schema].[Name] becomes the one SQLite table name [Schema.Name].
            sql = Regex.Replace(sql, @"\[([^\]]+)\]\.\[([^\]]+)\]", "[$1.$2]");

            // UPDATE a SET a.[x] = b.[x] FROM t a INNER JOIN s b ON ...
            var update = Regex.Match(sql, @"^\s*UPDATE\s+(?<alias>\w+)\s+SET\s+(?<set>.+?)\s+FROM\s+(?<table>\S+)\s+\k<alias>\s+INNER\s+JOIN\s+(?<source>\S+)\s+(?<sourceAlias>\w+)\s+ON\s+(?<on>.+)$", Options);
            if (update.Success)
            {
                var alias = update.Groups["alias"].Value;
                var set = Regex.Replace(update.Groups["set"].Value, @"\b" + alias + @"\.(\[[^\]]+\]|\w+)\s*=", "$1 =", Options);
                return $"UPDATE {update.Groups["table"].Value} AS {alias} SET {set} FROM {update.Groups["source"].Value} AS {update.Groups["sourceAlias"].Value} WHERE {update.Groups["on"].Value}";
            }

            // DELETE a FROM t a INNER JOIN s b ON ...
            var delete = Regex.Match(sql, @"^\s*DELETE\s+(?<alias>\w+)\s+FROM\s+(?<table>\S+)\s+\k<alias>\s+INNER\s+JOIN\s+(?<source>\S+)\s+(?<sourceAlias>\w+)\s+ON\s+(?<on>.+)$", Options);
            if (delete.Success)
            {
                return $"DELETE FROM {delete.Groups["table"].Value} AS {delete.Groups["alias"].Value} WHERE EXISTS (SELECT 1 FROM {delete.Groups["source"].Value} AS {delete.Groups["sourceAlias"].Value} WHERE {delete.Groups["on"].Value})";
            }

            return sql;
        }

        /// <summary>
        /// The statement with every use of the parameter name replaced by the table.
        /// </summary>
        public static string ReplaceParameter(string sql, string parameterName, string table)
        {
            return Regex.Replace(sql, @"(?<![\w@\[])" + Regex.Escape(parameterName) + @"\b", table, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// The .NET type that a declared SQL type is read as: bigint long, bit bool, decimal
        /// decimal, anything else string.
        /// </summary>
        public static Type ClrType(string declaredType)
        {
            var type = (declaredType ?? string.Empty).Trim().ToUpperInvariant();
            if (type.StartsWith("BIGINT"))
            {
                return typeof(long);
            }
            if (type.StartsWith("BIT"))
            {
                return typeof(bool);
            }
            if (type.StartsWith("DECIMAL") || type.StartsWith("NUMERIC"))
            {
                return typeof(decimal);
            }
            return typeof(string);
        }
    }
}
