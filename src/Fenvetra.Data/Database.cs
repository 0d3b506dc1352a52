namespace Fenvetra.Data {
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Reflection;
    using System.Runtime.Remoting;
    using Configuration;

    /// <summary>Provides access to a database.</summary>
    /// <example>
    ///    <para>The following code example shows how to create a <see cref="Database"/> and
    ///    retrieve a single value from the database using the <see cref="Database.ExecuteScalar(System.String)"/> method.</para>
    ///    <code>
    ///      [C#]
    ///      public static void Main() {
    ///          System.Console.WriteLine("Number of Products: " +
    ///              new Database().ExecuteScalar("SELECT COUNT(*) FROM Product"));
    ///      }
    ///    </code>
    /// </example>
    public class Database : IDisposable {
        /// <summary>Holds the database provider used by this class.</summary>
        private DatabaseProvider dbProvider;

        /// <summary>Flag used for checking if this object has been disposed.</summary>
        private bool disposed = false;


        /// <summary>Initializes a new instance of the <see cref="Database"/> class.</summary>
        public Database() {
            // Determine provider and connection string from setting.
            DatabaseSetting databaseSetting  = new DatabaseSetting();
            // The provider type is looked up by name in the Fenvetra.AdStation assembly,
            // case-sensitively because ignoreCase is false.
            string assemblyName = "Fenvetra.AdStation";
            // A "database" setting of X loads the type Fenvetra.Data.Providers.X.
            string typeName = "Fenvetra.Data.Providers." + databaseSetting["database"];
            bool ignoreCase = false;
            // With no lookup flags, CreateInstance falls back to public instance constructors.
            BindingFlags bindingAttr = 0;
            // The provider needs a public constructor whose single argument is the connection
            // string.
            object[] args = { databaseSetting["connectionString"] };

            // Create database provider.
            dbProvider = (DatabaseProvider) Activator.CreateInstance(assemblyName, typeName, 
                    ignoreCase, bindingAttr, null, args, null, null, null).Unwrap();
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~Database() {
            if (!disposed) Disposing(false);
        }


        /// <summary>Disposes of managed and unmanaged resources that define this object.</summary>
        public void Dispose() {
            // Only the first call has any effect. It disposes the provider and stops the finalizer
            // from running.
            if (!disposed) {
                Disposing(true);
                // Finalization is suppressed only after a real dispose, so the finalizer remains
                // in place until then.
                GC.SuppressFinalize(this);
            }
        }


        /// <summary>Executes a Transact-SQL statement against the <see cref="Database"/>, and returns the number of rows affected.</summary>
        /// <param name="sql">The Transact-SQL statement to execute.</param>
        /// <returns>The number of rows affected.</returns>
        /// <remarks>
        ///    <para>You can use this method to execute update, insert, or delete statements.</para>
        /// </remarks>
        /// <example>
        ///    <para>The following code example shows how to use <see cref="Database.ExecuteNonQuery"/> to execute an update statement.</para>
        ///    <code>
        ///       [C#]
        ///       public static void Main() {
        ///           Database database = new Database();
        ///           database.ExecuteNonQuery("UPDATE Product SET price = price + 5 WHERE id = '1'");
        ///       }
        ///    </code>
        /// </example>
        public int ExecuteNonQuery(string sql) {
            // Every member checks this flag first, so use after Dispose throws
            // ObjectDisposedException instead of reaching a disposed provider.
            if (disposed) {
                throw new ObjectDisposedException("Fenvetra.Data.Database");
            }

            return dbProvider.ExecuteNonQuery(sql);
        }


        /// <summary>Executes a Transact-SQL statement against the <see cref="Database"/> and returns a <see cref="DbDataReader"/>.</summary>
        /// <param name="sql">The Transact-SQL statement to execute.</param>
        /// <returns>A <see cref="DbDataReader"/> object.</returns>
        /// <remarks>
        ///    <para>You can use this method to execute update, insert, delete, select statements that will 
        ///    return a result set. The typical result set retrieval loop is as follows:</para>
        ///    <code>
        ///       [C#]
        ///       while (reader.Read()) {
        ///           // do something here
        ///       }
        ///    </code>
        /// </remarks>
        /// <example>
        ///    <para>The following code example shows how to use <see cref="Database.ExecuteReader"/> to execute a select statement 
        ///    and display recordset it any contents is found.</para>
        ///    <code>
        ///       [C#]
        ///       public static void Main() {
        ///           Database database = new Database();
        ///           DbDataReader reader = database.ExecuteReader("SELECT * FROM Users");
        ///
        ///           if (reader.HasRows) {
        ///               while (reader.Read()) {
        ///                   for (int i = 0; i &lt; reader.FieldCount; i++) {
        ///                       Response.Write(reader[i].ToString() + " "); 
        ///                   }
        ///                   Response.Write("&lt;br&gt;\n");
        ///               }
        ///           } else {
        ///               Respose.Write("No rows found.");
        ///           }
        ///           
        ///           reader.Close();
        ///       }
        ///     </code>
        /// </example>
        public DbDataReader ExecuteReader(string sql) {
            if (disposed) {
                throw new ObjectDisposedException("Fenvetra.Data.Database");
            }

            // The caller owns the returned reader and must close it.
            return dbProvider.ExecuteReader(sql);
        }


        /// <summary>Executes a Transact-SQL statement against the <see cref="Database"/> and returns the first column of the first row in the result set.</summary>
        /// <param name="sql">The Transact-SQL statement to execute.</param>
        /// <returns>The first column of the first row in the result set.</returns>
        /// <example>
        ///    <para>The following code example shows how to use <see cref="Database.ExecuteScalar"/> to execute a select statement 
        ///    and display the first row found for the last name "smith".</para>
        ///    <code>
        ///       [C#]
        ///       public static void Main() {
        ///           Database database = new Database();
        ///           object u_email = database.ExecuteScalar("SELECT u_email FROM Users WHERE u_lname = 'smith'");
        ///
        ///           if (u_email != null) {
        ///               Response.Write("Email: " + u_email.ToString()); 
        ///           } else {
        ///               Respose.Write("No rows found.");
        ///           }
        ///     </code>
        /// </example>
        public object ExecuteScalar(string sql) {
            if (disposed) {
                throw new ObjectDisposedException("Fenvetra.Data.Database");
            }

            // With a standard ADO.NET command, no result row gives null and a NULL value gives
            // DBNull, whose ToString is empty. Callers that call ToString on the result need a
            // non-null value.
            return dbProvider.ExecuteScalar(sql);
        }


        /// <summary>Executes a Transact-SQL statement against the <see cref="Database"/> and returns a <see cref="DataSet"/>.</summary>
        /// <param name="sql">The Transact-SQL statement to execute.</param>
        /// <returns>A <see cref="DataSet"/> object.</returns>
        /// <example>
        ///    <para>The following code example shows how to use <see cref="Database.ExecuteDataSet"/> to execute a select statement 
        ///    and display data in a <see cref="DataGrid"/>.</para>
        ///    <code>
        ///       [C#]
        ///       public void Page_Load(object sender, EventArgs e) {
        ///           Database database = new Database();
        ///           DataSet ds = database.ExecuteDataSet("SELECT * FROM Product");
        ///           dg_Products.DataSource = ds
        ///           dg_Products.DataBind();
        ///       }
        ///    </code>
        /// </example>
        public DataSet ExecuteDataSet(string sql) {
            if (disposed) {
                throw new ObjectDisposedException("Fenvetra.Data.Database");
            }

            return dbProvider.ExecuteDataSet(sql);
        }


        /// <summary>Executes a Transact-SQL statement against the <see cref="Database"/> and returns a <see cref="DataSet"/> containing
        /// rows from the range specified.</summary>
        /// <param name="sql">The Transact-SQL statement to execute.</param>
        /// <param name="startRecord">The first record to retrieve.</param>
        /// <param name="maxRecords">The maximum number of records to retrieve.</param>
        /// <param name="srcTable">The name of the source table to use in the data table mapping.
        /// If <b>null</b>, a default name is used.</param>
        /// <returns>A <see cref="DataSet"/> object.</returns>
        /// <example>
        ///    <para>The following code example shows how to use <see cref="Database.ExecuteDataSet"/> to execute a select statement 
        ///    and display a limited recordset in a <see cref="DataGrid"/>.</para>
        ///    <code>
        ///       [C#]
        ///       public void Page_Load(object sender, EventArgs e) {
        ///           Database database = new Database();
        ///           DataSet ds = database.ExecuteDataSet("SELECT * FROM Product", 3, 8, null);
        ///           dg_Products.DataSource = ds
        ///           dg_Products.DataBind();
        ///       }
        ///    </code>
        /// </example>
        public DataSet ExecuteDataSet(string sql, int startRecord, int maxRecords, string srcTable) {
            if (disposed) {
                throw new ObjectDisposedException("Fenvetra.Data.Database");
            }

            return dbProvider.ExecuteDataSet(sql, startRecord, maxRecords, srcTable);
        }


        /// <summary>Gets the database specific connection object.</summary>
        /// <returns>A database specific connection object.</returns>
        /// <remarks>The type returned is either <see cref="System.Data.SqlClient.SqlConnection"/>
        /// or, if the ODBC Data Provider is configured, <see cref="System.Data.Odbc.OdbcConnection"/>.</remarks>
        /// <example>
        ///    <para>The following code example shows how to use the <see cref="DbConnection"/> object returned by <see cref="GetConnectionObject"/>
        ///    with a database specific data adapter.</para>
        ///    <code>
        ///       [C#]
        ///       public void Page_Load(object sender, EventArgs e) {
        ///           Database database = new Database();
        ///           SqlDataAdapter adapter = new SqlDataAdapter("SELECT * FROM Product", (SqlConnection) database.GetConnectionObject());
        ///           DataSet ds = new DataSet();
        ///
        ///           adapter.Fill(ds);
        ///           dg_Products.DataSource = ds
        ///           dg_Products.DataBind();
        ///       }
        ///    </code>
        /// </example>
        public DbConnection GetConnectionObject() {
            if (disposed) {
                throw new ObjectDisposedException("Fenvetra.Data.Database");
            }

            return dbProvider.GetConnectionObject();
        }


        /// <summary>Gets the database specific command object.</summary>
        /// <returns>A database specific command object.</returns>
        /// <remarks>The type returned is either <see cref="System.Data.SqlClient.SqlCommand"/>
        /// or, if the ODBC Data Provider is configured, <see cref="System.Data.Odbc.OdbcCommand"/>.</remarks>
        /// <example>
        ///    <para>The following code example shows how to use the <see cref="DbCommand"/> object returned by <see cref="GetCommandObject"/>
        ///    and also includes a database initialization script within the Application_Start method of the 
        ///    global.asax file.</para>
        ///    <code>
        ///       [*.aspx]
        ///       public void Page_Load(object sender, EventArgs e) {
        ///           Database database = new Database();
        ///           SqlCommand command = (SqlCommand) database.GetCommandObject();
        ///           // .... do something with the command object
        ///       }
        ///    </code>
        ///    <code>
        ///       [global.asax]
        ///       void Application_Start(Object sender, EventArgs e) {
        ///           Database database = new Database();
        ///           SqlCommand command = (SqlCommand) database.GetCommandObject();
        ///           // .... do something with the command object
        ///       }
        ///    </code>
        /// </example>
        public DbCommand GetCommandObject() {
            if (disposed) {
                throw new ObjectDisposedException("Fenvetra.Data.Database");
            }

            return dbProvider.GetCommandObject();
        }


        /// <summary>Disposes of managed and unmanaged resources that define this object.</summary>
        /// <param name="disposing"><b>false</b> from the finalizer, which leaves the provider to its own finalizer.</param>
        private void Disposing(bool disposing) {
            // Only the managed path touches dbProvider, because during finalization the provider
            // may already have been finalized itself.
            if (disposing) dbProvider.Dispose();
            // Set on both paths, so neither Dispose nor the finalizer runs this a second time.
            disposed = true;
        }
    }
}
