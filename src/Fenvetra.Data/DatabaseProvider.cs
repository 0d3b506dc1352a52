/*
 * Declares the operations Database forwards to. Database builds a subclass from
 * Fenvetra.Data.Providers by the type name in the database setting, passing the connection string
 * as the only constructor argument.
 */
namespace Fenvetra.Data {
    using System;
    using System.Data;
    using System.Data.Common;

    /// <summary><para>Serves as a base for database providers.</para></summary>
    public abstract class DatabaseProvider : IDisposable {
        /// <summary>
        /// The base keeps nothing, so each subclass holds its own connection.
        /// </summary>
        public DatabaseProvider(string connectionString) {}

        public abstract void Dispose();


        public abstract int ExecuteNonQuery(string sql);


        public abstract DbDataReader ExecuteReader(string sql);


        public abstract object ExecuteScalar(string sql);


        public abstract DataSet ExecuteDataSet(string sql);


        public abstract DataSet ExecuteDataSet(string sql, int startRecord, int maxRecords, string srcTable);


        public abstract DbConnection GetConnectionObject();


        public abstract DbCommand GetCommandObject();
    }
}
