/*
 * Checks that Database takes its provider from DatabaseSetting: with the stored MySql entry it
 * builds ODBC objects and can run queries, and once MsSql is saved a new Database builds SqlClient
 * objects instead. The finally block writes the old values back, because every test in the run
 * shares one site copy and its settings file.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using Fenvetra.Configuration;
using Fenvetra.Data;
using Xunit;

namespace Fenvetra.AdStation.Tests
{
	public class DatabaseTests
	{
		[Fact]
		public void SettingNamesTheProviderThatIsCreated()
		{
			Site.Run(() =>
			{
				Database database = new Database();
				Assert.IsType<OdbcConnection>(database.GetConnectionObject());
				// COUNT(*) comes back as a driver-specific numeric type, so it is compared as
				// text.
				Assert.Equal("3", database.ExecuteScalar("SELECT COUNT(*) FROM HL_Role;").ToString());
				DataSet roles = database.ExecuteDataSet("SELECT RoleName FROM HL_Role ORDER BY ID;", 1, 1, "HL_Role");
				Assert.Equal("Advertiser", roles.Tables[0].Rows[0][0]);
				database.Dispose();
				Assert.Throws<ObjectDisposedException>(() => database.ExecuteScalar("SELECT 1;"));

				DatabaseSetting setting = new DatabaseSetting();
				string odbc = setting["connectionString"];
				setting["database"] = "MsSql";
				setting["connectionString"] = "Server=localhost;Database=adstation;User ID=adstation;Password=adstation;";
				setting.Save();
				try
				{
					// No SQL Server runs here: the provider is created without connecting.
					Database msSql = new Database();
					Assert.IsType<SqlConnection>(msSql.GetConnectionObject());
					Assert.IsType<SqlCommand>(msSql.GetCommandObject());
					msSql.Dispose();
				}
				finally
				{
					setting["database"] = "MySql";
					setting["connectionString"] = odbc;
					setting.Save();
				}
			});
		}
	}
}
