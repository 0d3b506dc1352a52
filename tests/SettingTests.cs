/*
 * Reads, saves and rereads the three setting classes through the site's
 * ~/Fenvetra.AdStation.config, and checks the exceptions raised when a file or a node path cannot
 * be loaded.
 */
using System;
using System.IO;
using System.Web;
using Fenvetra.Configuration;
using Xunit;

namespace Fenvetra.AdStation.Tests
{
	public class SettingTests
	{
		[Fact]
		public void SettingsAreReadChangedSavedAndReadBack()
		{
			Site.Run(() =>
			{
				Assert.Equal("MySql", new DatabaseSetting()["database"]);
				Assert.Equal("0.05", new AdministratorSetting()["MinimumCpc"]);
				Assert.Null(new SystemSetting()["SiteName"]);

				SystemSetting system = new SystemSetting();
				system["SiteName"] = "AdStation";
				system.Save();
				AdministratorSetting admin = new AdministratorSetting();
				admin["MinimumCpc"] = "0.10";
				admin.Save();

				// Fresh instances read the file again, so these show that Save persisted the
				// change.
				Assert.Equal("AdStation", new SystemSetting()["SiteName"]);
				Assert.Equal("0.10", new AdministratorSetting()["MinimumCpc"]);
				string saved = File.ReadAllText(HttpContext.Current.Server.MapPath("~/Fenvetra.AdStation.config"));
				// The SystemSetting entry and the untouched DatabaseSetting entry appear in the
				// same saved file.
				Assert.Contains("<entry name=\"SiteName\" value=\"AdStation\" />", saved);
				Assert.Contains("<entry name=\"database\" value=\"MySql\" />", saved);

				// Restores the default so later tests in this run read 0.05 again.
				admin["MinimumCpc"] = "0.05";
				admin.Save();
			});
		}

		[Fact]
		public void MissingSettingFileIsReported()
		{
			Site.Run(() =>
			{
				Exception error = Assert.Throws<LoadSettingFileFailException>(() => SettingFile.GetFile("Missing"));
				Assert.Equal("Unable to load setting file: ~/Missing.config", error.Message);
				// The file exists, so only the malformed node path can fail here.
				Assert.Throws<LoadSettingNodesFailException>(() => SettingFile.GetNodes("Fenvetra.AdStation", "configuration/["));
			});
		}
	}
}
