/*
 * Stores and changes campaign groups in the HL_CampaignGroup table, where a user ID plus a
 * per-user group ID identify each row. Every method checks its arguments, builds the SQL statement
 * as text, runs it through a new Database instance and disposes that instance at the end, so calls
 * share no connection state. The pause, resume and delete methods share one pattern. Each joins
 * the given IDs with OR, limits the match to one user and adds a status filter that decides which
 * rows may change. GetGroup reads back the name and status that AddGroup and UpdateGroup write.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Fenvetra.Data;

namespace Fenvetra.AdStation.AdvertisementManagement
{
	public sealed class CampaignGroupManager
	{
		public CampaignGroupManager()
		{
		}

		#region Public methods

		/// <summary>
		/// Add a campaign group to the database.
		/// </summary>
		/// <param name="group">Campaign group instance.</param>
		public void AddGroup(CampaignGroup group)
		{
			if (group == null) throw new ArgumentNullException();
			if (group.UserID < 1) throw new Exception("Invalid user ID.");

			Database database = new Database();
			// Group IDs are numbered per user, not across the whole table: the next ID is one
			// above that user's current highest ID.
			string commandText = "SELECT MAX(ID) FROM HL_CampaignGroup WHERE UserID = " + group.UserID + ";";
			string result = database.ExecuteScalar(commandText).ToString();
			// Empty scalar text means there is no existing number, so the first group gets ID 1; a
			// user whose highest ID is 4 gets 5. The new ID is written back onto the passed group,
			// so the caller sees it after the insert.
			group.ID = ((result.Length < 1) ? 0 : int.Parse(result)) + 1;

			commandText = "INSERT INTO HL_CampaignGroup(UserID,ID,Name,Status) ";
			// Single quotes in the trimmed name are doubled so the name stays a single SQL string
			// literal, and the status enum is stored as its integer value.
			commandText += "VALUES(" + group.UserID + "," + group.ID + ",'" +
				group.Name.Trim().Replace("'", "''") + "','" +
				(int) group.Status + "');";

			database.ExecuteNonQuery(commandText);

			database.Dispose();
		}

		/// <summary>
		/// Delete list of campaign groups by marking them inactive.
		/// </summary>
		/// <param name="userId">User identification number.</param>
		/// <param name="groupIdList">List of group identification number to be deleted.</param>
		public void DeleteGroup(int userId, int[] groupIdList)
		{
			if (userId < 1) throw new Exception("Invalid user ID.");
			if (groupIdList == null) throw new ArgumentNullException();
			// An empty list returns before any SQL is built, since the ID clause would otherwise
			// be empty parentheses.
			if (groupIdList.Length == 0) return;

			string list = "";
			for (int i = 0; i < groupIdList.Length; ++i)
			{
				// For the list {3, 7} this builds "ID=3 OR ID=7"; the separator is left out after
				// the last element.
				list += "ID=" + groupIdList[i];
				if (i != (groupIdList.Length - 1)) list += " OR ";
			}

			Database database = new Database();
			// Deleting only changes the status and keeps the row. Rows already marked deleted are
			// skipped, and IDs that belong to another user never match because of the UserID
			// condition.
			string commandText = "UPDATE HL_CampaignGroup SET Status = " + (int) CampaignGroupStatus.Deleted
				+ " WHERE UserID = " + userId + " AND (" + list + ") AND Status <> '" + (int) CampaignGroupStatus.Deleted + "';";
			database.ExecuteNonQuery(commandText);
			database.Dispose();
		}

		public void PauseGroup(int userId, int[] groupIdList)
		{
			if (userId < 1) throw new Exception("Invalid user ID.");
			if (groupIdList == null) throw new ArgumentNullException();
			if (groupIdList.Length == 0) return;

			string list = "";
			for (int i = 0; i < groupIdList.Length; ++i)
			{
				list += "ID=" + groupIdList[i];
				if (i != (groupIdList.Length - 1)) list += " OR ";
			}

			Database database = new Database();
			// Only groups that are currently Active get paused; deleted or already paused groups
			// in the list are skipped without any error.
			string commandText = "UPDATE HL_CampaignGroup SET Status = " + (int) CampaignGroupStatus.Paused
				+ " WHERE UserID = " + userId + " AND (" + list + ") AND Status = '" + (int) CampaignGroupStatus.Active + "';";
			database.ExecuteNonQuery(commandText);
			database.Dispose();
		}

		public void ResumeGroup(int userId, int[] groupIdList)
		{
			if (userId < 1) throw new Exception("Invalid user ID.");
			if (groupIdList == null) throw new ArgumentNullException();
			if (groupIdList.Length == 0) return;

			string list = "";
			for (int i = 0; i < groupIdList.Length; ++i)
			{
				list += "ID=" + groupIdList[i];
				if (i != (groupIdList.Length - 1)) list += " OR ";
			}

			Database database = new Database();
			// Works the other way from PauseGroup: only Paused groups return to Active, so this
			// cannot bring back a deleted group.
			string commandText = "UPDATE HL_CampaignGroup SET Status = " + (int) CampaignGroupStatus.Active
				+ " WHERE UserID = " + userId + " AND (" + list + ") AND Status = '" + (int) CampaignGroupStatus.Paused + "';";
			database.ExecuteNonQuery(commandText);
			database.Dispose();
		}

		/// <summary>
		/// Update campaign group.
		/// </summary>
		/// <param name="group">Campaign group instance.</param>
		public void UpdateGroup(CampaignGroup group)
		{
			if (group == null) throw new ArgumentNullException();
			if (group.UserID < 1) throw new Exception("Invalid user ID.");
			if (group.ID < 1) throw new Exception("Invalid group ID.");

			Database database = new Database();
			// Overwrites both name and status with no status filter, so this can set any status,
			// including Deleted. Nothing here checks whether a row matched the user and group IDs.
			string commandText = "UPDATE HL_CampaignGroup SET Name='" + group.Name.Trim().Replace("'", "''") + "', "
				+ "Status='" + (int) group.Status + "' ";
			commandText += "WHERE UserID=" + group.UserID + " AND ID=" + group.ID + ";";
			database.ExecuteNonQuery(commandText);
			database.Dispose();
		}

		/// <summary>
		/// Get campaign group information.
		/// </summary>
		/// <param name="userId">User identification number.</param>
		/// <param name="groupId">Group identification number.</param>
		/// <returns>CampaignGroup class instance.</returns>
		public CampaignGroup GetGroup(int userId, int groupId)
		{
			if (userId < 1) throw new Exception("Invalid user ID.");
			if (groupId < 1) throw new Exception("Invalid group ID.");

			CampaignGroup group = null;
			string commandText = "SELECT Name, Status FROM HL_CampaignGroup WHERE UserID = "
				+ userId + " AND ID = " + groupId + ";";
			Database database = new Database();
			DataSet dataSet = database.ExecuteDataSet(commandText);

			// When no row matches, group stays null, and the caller gets null.
			if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
			{
				group = new CampaignGroup();
				group.ID = groupId;
				group.UserID = userId;
				group.Name = dataSet.Tables[0].Rows[0][0].ToString();
				// The status column is read as text and parsed to an int before it is cast to the
				// enum.
				group.Status = (CampaignGroupStatus) int.Parse(dataSet.Tables[0].Rows[0][1].ToString());
			}

			dataSet.Dispose();
			database.Dispose();

			return group;
		}
		#endregion
	}
}
