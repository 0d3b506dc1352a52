/*
 * Stores and changes websites in HL_Website, where a row is identified by the owner's UserID
 * together with an ID numbered per owner. Adding and renaming first check that the name is unused
 * among the same owner's websites, and adding takes the next ID from the owner's current maximum.
 * Deletion is a status change, not a row removal. The batch methods build one UPDATE whose WHERE
 * clause joins a (UserID, ID) pair per website with OR and also filters on the current status.
 * Every method opens its own Database and disposes it before returning.
 */
using System;
using System.Data;
using Fenvetra.Data;

namespace Fenvetra.AdStation.WebsiteManagement
{
	public sealed class WebsiteManager
	{
		public WebsiteManager()
		{
		}

		public void AddWebsite(Website website)
		{
			if (website == null)
				throw new ArgumentNullException();
			if (website.Name == null || website.Name.Length == 0)
				throw new Exception("Invalid website name.");
			if (website.UserID < Website.MIN_USER_ID)
				throw new Exception("Invalid user ID.");

			Database database = new Database();

			// Names only need to be unique per owner, so the same name under a different UserID
			// passes.
			string commandText = "SELECT COUNT(Name) FROM HL_Website WHERE UserID = " + website.UserID + " AND Name = '" + website.Name.Replace("'","''") + "';";
			if (database.ExecuteScalar(commandText).ToString() != "0")
			{
				database.Dispose();
				throw new Exception("Website name already exist.");
			}

			// The code treats an empty MAX result as 0, so an owner's first website gets ID 1.
			// With existing IDs 1, 2 and 7, the new ID is 8. The computed ID is written back into
			// the passed Website, so the caller can read it.
			commandText = "SELECT MAX(ID) FROM HL_Website WHERE UserID = " + website.UserID + ";";
			string id = database.ExecuteScalar(commandText).ToString();
			website.ID = (id.Length < 1 ? 0 : int.Parse(id)) + 1;

			commandText = "INSERT INTO HL_Website(UserID,ID,Name,Description,URL,Status,Reason) ";
			// Description, Url and Reason have Replace called on them, so they must not be null.
			// Status is stored as its integer value.
			commandText += "VALUES(" + website.UserID + "," + website.ID + ",'" + website.Name.Replace("'","''") + "','" + website.Description.Replace("'","''") + "','" + website.Url.Replace("'","''") + "','" + (int) website.Status + "','" + website.Reason.Replace("'","''") + "');";
			database.ExecuteNonQuery(commandText);

			database.Dispose();
		}

		public void UpdateWebsite(Website website)
		{
			if (website == null)
				throw new ArgumentNullException();
			if (website.Name == null || website.Name.Length == 0)
				throw new Exception("Invalid website name.");
			if (website.UserID < Website.MIN_USER_ID)
				throw new Exception("Invalid user ID.");

			Database database = new Database();

			// Leaving out this website's own ID lets an update keep its current name.
			string commandText = "SELECT COUNT(Name) FROM HL_Website WHERE UserID = " + website.UserID + " AND ID <> " + website.ID + " AND Name = '" + website.Name.Replace("'","''") + "';";
			if (database.ExecuteScalar(commandText).ToString() != "0")
			{
				database.Dispose();
				throw new Exception("Website name already exist.");
			}

			commandText = "UPDATE HL_Website SET Name='" + website.Name.Replace("'","''") + "',Description='" + website.Description.Replace("'","''") + "',URL='" + website.Url.Replace("'","''") + "',Status='" + (int) website.Status + "',Reason='" + website.Reason.Replace("'","''") + "' ";
			// The row is found by UserID and ID. An ID with no matching row updates nothing.
			commandText += "WHERE UserID=" + website.UserID + " AND ID=" + website.ID + ";";
			database.ExecuteNonQuery(commandText);

			database.Dispose();
		}

		public Website GetWebsite(int userId, int websiteId)
		{
			if (userId < Website.MIN_USER_ID)
				throw new Exception("Invalid user ID.");
			if (websiteId < Website.MIN_WEBSITE_ID)
				throw new Exception("Invalid website ID.");

			Website website = null;

			string commandText = "SELECT Name, Description, URL, Status, Reason FROM HL_Website WHERE UserID = " + userId + " AND ID = " + websiteId + ";";
			Database database = new Database();
			DataSet dataSet = database.ExecuteDataSet(commandText);

			// A missing row returns null. Status is rebuilt by parsing the stored column as an
			// integer and casting it to WebsiteStatus, so that column must hold a number.
			if (dataSet != null && dataSet.Tables != null && dataSet.Tables[0].Rows.Count > 0)
			{
				website = new Website();
				website.ID = websiteId;
				website.UserID = userId;
				website.Name = dataSet.Tables[0].Rows[0][0].ToString();
				website.Description = dataSet.Tables[0].Rows[0][1].ToString();
				website.Url = dataSet.Tables[0].Rows[0][2].ToString();
				website.Status = (WebsiteStatus) int.Parse(dataSet.Tables[0].Rows[0][3].ToString());
				website.Reason = dataSet.Tables[0].Rows[0][4].ToString();
			}

			database.Dispose();
			return website;
		}

		public void DeleteWebsite(int userId, int[] websiteIdList)
		{
			if (userId < Website.MIN_USER_ID)
				throw new Exception("Invalid user ID.");
			if (websiteIdList == null)
				throw new ArgumentNullException();
			// An empty list returns before any connection is opened.
			if (websiteIdList.Length == 0)
				return;

			string sqlWhere = "";
			// Each ID becomes its own parenthesised pair, and the pairs are joined by OR. For IDs
			// 3 and 5 of user 2, the clause is (UserID=2 AND ID=3) OR (UserID=2 AND ID=5).
			for (int i = 0; i < websiteIdList.Length; i++)
			{
				sqlWhere += "(UserID=" + userId + " AND ID=" + websiteIdList[i] + ")";
				if (i != websiteIdList.Length - 1)
					sqlWhere += " OR ";
			}

			Database database = new Database();
			// Rows already marked Deleted are skipped, so repeating the call changes nothing
			// further.
			string commandText = "UPDATE HL_Website SET Status = " + (int) WebsiteStatus.Deleted + " WHERE (" + sqlWhere + ") AND Status <> '" + (int) WebsiteStatus.Deleted + "';";
			database.ExecuteNonQuery(commandText);

			database.Dispose();
		}

		public void ApproveWebsite(int[,] websiteIdList)
		{
			if (websiteIdList == null)
				throw new ArgumentNullException();
			if (websiteIdList.Length == 0 || websiteIdList.Length != websiteIdList.Length)
				return;

			string sqlWhere = "";
			// Length counts every element of the two-dimensional array, so an n-by-2 array yields
			// n pairs. A 3-by-2 array has Length 6 and gives 3 pairs. Column 0 is read as the
			// UserID and column 1 as the website ID.
			int length = websiteIdList.Length / 2;
			for (int i = 0; i < length; i++)
			{
				sqlWhere += "(UserID=" + websiteIdList[i,0] + " AND ID=" + websiteIdList[i,1] + ")";
				if (i != length - 1)
					sqlWhere += " OR ";
			}

			Database database = new Database();
			// Only Pending sites become Active, and sites in any other status are left as they
			// are.
			string commandText = "UPDATE HL_Website SET Status = " + (int) WebsiteStatus.Active + " WHERE (" + sqlWhere + ") AND Status = '" + (int) WebsiteStatus.Pending + "';";
			database.ExecuteNonQuery(commandText);

			database.Dispose();
		}

		public void DisapproveWebsite(int[,] websiteIdList, string reason)
		{
			if (websiteIdList == null)
				throw new ArgumentNullException();
			if (websiteIdList.Length == 0 || websiteIdList.Length != websiteIdList.Length)
				return;

			string sqlWhere = "";
			int length = websiteIdList.Length / 2;
			for (int i = 0; i < length; i++)
			{
				sqlWhere += "(UserID=" + websiteIdList[i,0] + " AND ID=" + websiteIdList[i,1] + ")";
				if (i != length - 1)
					sqlWhere += " OR ";
			}

			Database database = new Database();
			// A null reason is stored as empty text. As with approval, only Pending rows change.
			string commandText = "UPDATE HL_Website SET Status = " + (int) WebsiteStatus.Disapproved + ", Reason = '" + (reason == null ? "" : reason.Replace("'","''")) + "' WHERE (" + sqlWhere + ") AND Status = '" + (int) WebsiteStatus.Pending + "';";
			database.ExecuteNonQuery(commandText);

			database.Dispose();
		}

		public void EnableWebsite(int userId, int[] websiteIdList)
		{
			if (userId < Website.MIN_USER_ID)
				throw new Exception("Invalid user ID.");
			if (websiteIdList == null)
				throw new ArgumentNullException();
			if (websiteIdList.Length == 0 || websiteIdList.Length != websiteIdList.Length)
				return;

			string sqlWhere = "";
			for (int i = 0; i < websiteIdList.Length; i++)
			{
				sqlWhere += "(UserID=" + userId + " AND ID=" + websiteIdList[i] + ")";
				if (i != websiteIdList.Length - 1)
					sqlWhere += " OR ";
			}

			Database database = new Database();
			// Only Disabled sites are set back to Active, and rows in other statuses are
			// untouched.
			string commandText = "UPDATE HL_Website SET Status = " + (int) WebsiteStatus.Active + " WHERE (" + sqlWhere + ") AND Status = '" + (int) WebsiteStatus.Disabled + "';";
			database.ExecuteNonQuery(commandText);

			database.Dispose();
		}

		public void DisableWebsite(int userId, int[] websiteIdList, string reason)
		{
			if (userId < Website.MIN_USER_ID)
				throw new Exception("Invalid user ID.");
			if (websiteIdList == null)
				throw new ArgumentNullException();
			if (websiteIdList.Length == 0 || websiteIdList.Length != websiteIdList.Length)
				return;

			string sqlWhere = "";
			for (int i = 0; i < websiteIdList.Length; i++)
			{
				sqlWhere += "(UserID=" + userId + " AND ID=" + websiteIdList[i] + ")";
				if (i != websiteIdList.Length - 1)
					sqlWhere += " OR ";
			}

			Database database = new Database();
			// The reason is trimmed before it is stored, and only sites that are currently Active
			// are disabled.
			string commandText = "UPDATE HL_Website SET Status = " + (int) WebsiteStatus.Disabled + ", Reason = '" + reason.Trim().Replace("'","''") + "' WHERE (" + sqlWhere + ") AND Status = '" + (int) WebsiteStatus.Active + "';";
			database.ExecuteNonQuery(commandText);

			database.Dispose();
		}
	}
}
