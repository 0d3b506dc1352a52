/*
 * Runs SQL text through ODBC on one OdbcConnection that the instance owns. Each query method
 * checks the disposed flag, opens the connection when it is closed, and wraps the SQL in a new
 * OdbcCommand or OdbcDataAdapter. All calls therefore share one connection that stays open between
 * them. Dispose closes and releases it, and later query calls throw ObjectDisposedException.
 */
namespace Fenvetra.Data.Providers {
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.Odbc;

    /// <summary>A database provider for MySQL (ODBC Driver 3.51) and higher.</summary>
    public sealed class MySql : DatabaseProvider {
        /// <summary>OdbcConnection used to interact with the database.</summary>
        private OdbcConnection connection = null;

        /// <summary>Flag used for checking if this object has been disposed.</summary>
        private bool disposed = false;


        /// <summary>Initializes a new instance of the <see cref="MySql"/> class.</summary>
        /// <param name="connectionString">The connection string used to connect to the database.</param>
        public MySql(string connectionString) 
                : base(connectionString) { 
            // The connection string goes unchanged to the ODBC driver, and no connection is opened
            // yet.
            connection = new OdbcConnection(connectionString);
        }

        ~MySql() {
            if (!disposed) Disposing(false);
        }


        public override void Dispose() {
            if (!disposed) {
                Disposing(true);
                // The connection is already released, so the finalizer has nothing left to do.
                GC.SuppressFinalize(this);
            }
        }


        public override int ExecuteNonQuery(string sql) {
            if (disposed) {
                throw new ObjectDisposedException(this.GetType().FullName);
            }

            // Only the Closed state triggers Open, so a connection opened by a previous call is
            // reused.
            if (connection.State == ConnectionState.Closed) connection.Open();
            OdbcCommand command = new OdbcCommand(sql, connection);
            
            return command.ExecuteNonQuery();
        }


        public override DbDataReader ExecuteReader(string sql) {
            if (disposed) {
                throw new ObjectDisposedException(this.GetType().FullName);
            }

            if (connection.State == ConnectionState.Closed) connection.Open();
            OdbcCommand command = new OdbcCommand(sql, connection);

            // The returned reader holds the shared connection busy until the caller closes it.
            return command.ExecuteReader();
        }


        public override object ExecuteScalar(string sql) {
            if (disposed) {
                throw new ObjectDisposedException(this.GetType().FullName);
            }

            if (connection.State == ConnectionState.Closed) connection.Open();
            OdbcCommand command = new OdbcCommand(sql, connection);

            return command.ExecuteScalar();
        }


        public override DataSet ExecuteDataSet(string sql) {
            if (disposed) {
                throw new ObjectDisposedException(this.GetType().FullName);
            }

            if (connection.State == ConnectionState.Closed) connection.Open();
            OdbcDataAdapter adapter = new OdbcDataAdapter(sql, connection);
            DataSet ds = new DataSet();
            
            // The connection is open before Fill runs, so Fill leaves it open when it finishes.
            adapter.Fill(ds);

            return ds;
        }


        public override DataSet ExecuteDataSet(string sql, int startRecord, int maxRecords, string srcTable) {
            if (disposed) {
                throw new ObjectDisposedException(this.GetType().FullName);
            }

            if (connection.State == ConnectionState.Closed) connection.Open();
            OdbcDataAdapter adapter = new OdbcDataAdapter(sql, connection);
            DataSet ds = new DataSet();
            
            // The first startRecord rows are skipped, then up to maxRecords rows are loaded. For
            // example, 3 and 8 give the rows at zero-based positions 3 through 10.
            adapter.Fill(ds, startRecord, maxRecords, srcTable);

            return ds;
        }


        public override DbConnection GetConnectionObject() {
            // Every query method uses this same connection object, so closing it here means the
            // next query reopens it.
            return connection;
        }


        public override DbCommand GetCommandObject() {
            OdbcCommand command = new OdbcCommand();

            // Only the connection is set; the caller supplies the command text and parameters.
            command.Connection = connection;

            return command;
        }


        /// <summary>Disposes of managed and unmanaged resources that define this object.</summary>
        /// <param name="disposing"><b>false</b> from the finalizer, which leaves the connection to its own finalizer.</param>
        private void Disposing(bool disposing) {
            if (disposing) {
                connection.Close();
                connection.Dispose();
            }
            // The flag is set whether called from Dispose or the finalizer. A second Dispose is
            // then skipped, and the query methods refuse to run.
            disposed = true;
        }
    }
}
