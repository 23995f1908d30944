namespace FireFormInterfaces
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;

    /// <summary>
    /// Stores and loads the forms of one form type.
    /// </summary>
    public interface IDatabaseOperations
    {
        void SetEncryptionMethods(Func<string, string> encrypt, Func<string, string> decrypt);
        void SetConnection(IDatabaseConnection connection);
        DatabaseOperationResult Select(List<object> dataItems);
        DatabaseOperationResult Insert(List<object> dataItems);
        DatabaseOperationResult Update(List<object> dataItems);
        DatabaseOperationResult Delete(List<object> dataItems);
        List<object> ExtractOperableItems(List<object> objects);
    }

    /// <summary>
    /// The open connection, and the transaction if any, that the caller hands in.
    /// </summary>
    public interface IDatabaseConnection
    {
        SqlConnection Connection { get; }
        SqlTransaction Transaction { get; }
    }

    /// <summary>
    /// The outcome of one data operation: on failure, the exception and the SQL that failed.
    /// </summary>
    public class DatabaseOperationResult
    {
        public DatabaseOperationResult(bool success, Exception exception, string sql)
        {
            Success = success;
            Exception = exception;
            Sql = sql;
        }

        public bool Success { get; }
        public Exception Exception { get; }
        public string Sql { get; }
    }

    public static class SplitItemsByFormtype
    {
        /// <summary>
        /// The list in consecutive chunks of chunkSize items, order kept; the last may be shorter.
        /// </summary>
        public static List<List<T>> ChunkBy<T>(List<T> source, int chunkSize)
        {
            return source.Chunk(chunkSize).Select(chunk => chunk.ToList()).ToList();
        }
    }
}
