/*
 * Defines the Zone record and a ZoneManager that stores it in HL_AdZone, where a zone is
 * identified by UserID, WebsiteID and an ID numbered within that website. Adding checks that the
 * name is unused within the same website, takes the next ID from the current maximum and inserts
 * every field. Updating repeats the name check but leaves out the zone itself. Deletion only sets
 * the status, and reading parses each column back into a Zone. The three minimum values are
 * written with the invariant culture, so the SQL uses a period as its decimal separator.
 */
using System;
using System.Data;
using System.Globalization;
using Fenvetra.Data;

namespace Fenvetra.AdStation.WebsiteManagement
{
	/// <summary>
	/// Summary description for Zone.
	/// </summary>
	public class Zone
	{
		/// <summary>
		/// These are the lowest accepted IDs, and ZoneManager checks them before running any query.
		/// </summary>
		internal const int MIN_USER_ID = 1;
		internal const int MIN_WEBSITE_ID = 1;
		internal const int MIN_ZONE_ID = 1;

		private int userId = 0;
		private int websiteId = 0;
		/// <summary>
		/// Zone IDs restart for each website, so this value is unique only together with userId and
		/// websiteId.
		/// </summary>
		private int zoneId = 0;
		/// <summary>
		/// Text fields default to empty, so AddZone and UpdateZone can call Replace on them without
		/// setting them first.
		/// </summary>
		private string name = "";
		private string description = "";
		private string url = "";
		private int adunitId = 0;
		private ZoneStatus status = ZoneStatus.Active;
		private string reason = "";
		/// <summary>
		/// The minimums default to zero and are written into the SQL as unquoted numbers.
		/// </summary>
		private double minCpc = 0;
		private double minCpm = 0;
		private double minCpd = 0;

		public int UserID
		{
			get { return this.userId; }
			set { this.userId = value; }
		}

		public int WebsiteID
		{
			get { return this.websiteId; }
			set { this.websiteId = value; }
		}

		public int ID
		{
			get { return this.zoneId; }
			set { this.zoneId = value; }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public string Description
		{
			get { return this.description; }
			set { this.description = value; }
		}

		public string Url
		{
			get { return this.url; }
			set { this.url = value; }
		}

		public int AdUnitID
		{
			get { return this.adunitId; }
			set { this.adunitId = value; }
		}

		public ZoneStatus Status
		{
			get { return this.status; }
			set { this.status = value; }
		}

		public string Reason
		{
			get { return this.reason; }
			set { this.reason = value; }
		}

		public double MinimumCpc
		{
			get { return this.minCpc; }
			set { this.minCpc = value; }
		}

		public double MinimumCpm
		{
			get { return this.minCpm; }
			set { this.minCpm = value; }
		}

		public double MinimumCpd
		{
			get { return this.minCpd; }
			set { this.minCpd = value; }
		}
	}

	/// <summary>
	/// Summary description for ZoneManager.
	/// </summary>
	public sealed class ZoneManager
	{
		public ZoneManager()
		{
		}

		public void AddZone(Zone zone)
		{
			if (zone == null)
				throw new ArgumentNullException();
			if (zone.Name == null || zone.Name.Length == 0)
				throw new Exception("Invalid zone name.");
			if (zone.WebsiteID < Zone.MIN_WEBSITE_ID)
				throw new Exception("Invalid website ID.");
			if (zone.UserID < Zone.MIN_USER_ID)
				throw new Exception("Invalid user ID.");

			Database database = new Database();

			// Name uniqueness covers only one website of one owner.
			string commandText = "SELECT COUNT(Name) FROM HL_AdZone WHERE UserID = " + zone.UserID + " AND WebsiteID = " + zone.WebsiteID + " AND Name = '" + zone.Name.Replace("'","''") + "';";
			if (database.ExecuteScalar(commandText).ToString() != "0")
			{
				database.Dispose();
				throw new Exception("Zone name already exist.");
			}

			// An empty MAX result counts as 0, so a website's first zone gets ID 1. If zones 1 to
			// 4 exist, the new zone gets 5. The value is written back into the passed Zone.
			commandText = "SELECT MAX(ID) FROM HL_AdZone WHERE UserID = " + zone.UserID + " AND WebsiteID = " + zone.WebsiteID + ";";
			string id = database.ExecuteScalar(commandText).ToString();
			zone.ID = (id.Length < 1 ? 0 : int.Parse(id)) + 1;

			commandText = "INSERT INTO HL_AdZone(UserID,WebsiteID,ID,Name,Description,URL,AdUnitID,Status,Reason,MinimumCPC,MinimumCPM,MinimumCPD) ";
			// AdUnitID and Status go in as quoted numbers. The three minimums are unquoted and
			// formatted with the invariant culture, so 0.25 is written as 0.25 whatever the
			// server's culture.
			commandText += "VALUES(" + zone.UserID + "," + zone.WebsiteID + "," + zone.ID + ",'" + zone.Name.Replace("'","''") + "','" + zone.Description.Replace("'","''") + "','" + zone.Url.Replace("'","''") + "','" + zone.AdUnitID + "','" + (int) zone.Status + "','" + zone.Reason.Replace("'","''") + "',"  + zone.MinimumCpc.ToString(CultureInfo.InvariantCulture)  + "," + zone.MinimumCpm.ToString(CultureInfo.InvariantCulture)  + "," + zone.MinimumCpd.ToString(CultureInfo.InvariantCulture) + ");";
			database.ExecuteNonQuery(commandText);

			database.Dispose();
		}

		public void DeleteZone(int userId, int websiteId, int[] zoneIdList)
		{
			if (userId < Zone.MIN_USER_ID)
				throw new Exception("Invalid user ID.");
			if (websiteId < Zone.MIN_WEBSITE_ID)
				throw new Exception("Invalid website ID.");
			if (zoneIdList == null)
				throw new ArgumentNullException();
			if (zoneIdList.Length == 0)
				return;

			Database database = new Database();

			// The owner and website are stated once and only the zone IDs are joined with OR. For
			// zones 2 and 9 this gives ID=2 OR ID=9. The clause is wrapped in parentheses so the
			// OR stays inside the UserID and WebsiteID filters.
			string sqlWhere = "";
			for (int i = 0; i < zoneIdList.Length; i++)
			{
				sqlWhere += "ID=" + zoneIdList[i];
				if (i != zoneIdList.Length - 1)
					sqlWhere += " OR ";
			}

			// Rows already marked Deleted are excluded, and no row is removed from the table.
			string commandText = "UPDATE HL_AdZone SET Status = " + (int) ZoneStatus.Deleted + " WHERE UserID = " + userId + " AND WebsiteID = " + websiteId + " AND (" + sqlWhere + ") AND Status <> '" + (int) ZoneStatus.Deleted + "';";
			database.ExecuteNonQuery(commandText);

			database.Dispose();
		}

		public void UpdateZone(Zone zone)
		{
			if (zone == null)
				throw new ArgumentNullException();
			if (zone.UserID < Zone.MIN_USER_ID)
				throw new Exception("Invalid user ID.");
			if (zone.WebsiteID < Zone.MIN_WEBSITE_ID)
				throw new Exception("Invalid website ID.");
			if (zone.ID < Zone.MIN_ZONE_ID)
				throw new Exception("Invalid zone ID.");

			Database database = new Database();

			// The zone's own ID is left out of the name check, so it can keep its current name.
			string commandText = "SELECT COUNT(Name) FROM HL_AdZone WHERE UserID = " + zone.UserID + " AND WebsiteID = " + zone.WebsiteID + " AND ID <> " + zone.ID + " AND Name = '" + zone.Name.Replace("'","''") + "';";
			if (database.ExecuteScalar(commandText).ToString() != "0")
			{
				database.Dispose();
				throw new Exception("Zone name already exist.");
			}

			// Every editable column is overwritten, including Status and Reason. To keep the
			// stored values, the caller must pass a fully loaded Zone.
			commandText = "UPDATE HL_AdZone SET Name='" + zone.Name.Replace("'","''") + "',Description='" + zone.Description.Replace("'","''") + "',URL='" + zone.Url.Replace("'","''") + "',AdUnitID=" + zone.AdUnitID + ",Status='" + (int) zone.Status + "',Reason='" + zone.Reason.Replace("'","''") + "',MinimumCPC=" + zone.MinimumCpc.ToString(CultureInfo.InvariantCulture) + ",MinimumCPM=" + zone.MinimumCpm.ToString(CultureInfo.InvariantCulture) + ",MinimumCPD=" + zone.MinimumCpd.ToString(CultureInfo.InvariantCulture);
			commandText += " WHERE UserID=" + zone.UserID + " AND WebsiteID = " + zone.WebsiteID + " AND ID=" + zone.ID + ";";
			database.ExecuteNonQuery(commandText);

			database.Dispose();
		}

		public Zone GetZone(int userId, int websiteId, int zoneId)
		{
			if (userId < Zone.MIN_USER_ID)
				throw new Exception("Invalid user ID.");
			if (websiteId < Zone.MIN_WEBSITE_ID)
				throw new Exception("Invalid website ID.");
			if (zoneId < Zone.MIN_ZONE_ID)
				throw new Exception("Invalid zone ID.");

			Database database = new Database();
			string commandText = "SELECT UserID, WebsiteID, ID, Name, Description, URL, AdUnitID, Status, Reason, MinimumCPC, MinimumCPM, MinimumCPD FROM HL_AdZone WHERE UserID = " + userId + " AND WebsiteID = " + websiteId + " AND ID = " + zoneId + ";";
			DataSet dataSet = database.ExecuteDataSet(commandText);

			Zone zone = null;
			// A Zone is built only when a first table with at least one row exists. Otherwise the
			// method returns null.
			if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
			{
				zone = new Zone();
				// Columns are read by position in the SELECT order. The key columns are parsed
				// back from the row rather than copied from the arguments.
				zone.UserID = int.Parse(dataSet.Tables[0].Rows[0][0].ToString());
				zone.WebsiteID = int.Parse(dataSet.Tables[0].Rows[0][1].ToString());
				zone.ID = int.Parse(dataSet.Tables[0].Rows[0][2].ToString());
				zone.Name = dataSet.Tables[0].Rows[0][3].ToString();
				zone.Description = dataSet.Tables[0].Rows[0][4].ToString();
				zone.Url = dataSet.Tables[0].Rows[0][5].ToString();
				zone.AdUnitID = int.Parse(dataSet.Tables[0].Rows[0][6].ToString());
				zone.Status = (ZoneStatus) int.Parse(dataSet.Tables[0].Rows[0][7].ToString());
				zone.Reason = dataSet.Tables[0].Rows[0][8].ToString();
				zone.MinimumCpc = double.Parse(dataSet.Tables[0].Rows[0][9].ToString());
				zone.MinimumCpm = double.Parse(dataSet.Tables[0].Rows[0][10].ToString());
				zone.MinimumCpd = double.Parse(dataSet.Tables[0].Rows[0][11].ToString());
			}

			dataSet.Dispose();
			database.Dispose();
			return zone;
		}
	}
}
