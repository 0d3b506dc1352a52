/*
 * Stores advertising campaigns and their location and target rows in the HL_Campaign,
 * HL_CampaignLocation and HL_CampaignTarget tables by building SQL text and running it through a
 * Fenvetra.Data.Database that each method creates for itself and disposes when it is done.
 * AddCampaign writes a campaign header and then one row per location and per target.
 * UpdateCampaign rewrites the header and replaces every child row inside one transaction, and
 * GetCampaign reads all three tables back into a Campaign. The other methods move whole campaigns,
 * or single campaign locations, from one status to another. Each of these status updates filters
 * on the row's current status, so a repeated call, or a row in any other state, is left unchanged.
 */
namespace Fenvetra.AdStation.AdvertisementManagement
{
	/// <summary>
	/// Has no fields and keeps no state between calls, so any instance behaves like any other and
	/// methods can be called in any order.
	/// </summary>
	public sealed class CampaignManager
	{		
		public CampaignManager()
		{
		}

            #region Add
            /// <summary>
            /// Validates the campaign, gives it the next per-user ID, and then inserts the header
            /// row before any location or target rows. The child rows are keyed by UserID and that
            /// new campaign ID. Location and Target must be non-null arrays, though they may be
            /// empty.
            /// </summary>
            public void AddCampaign(Campaign campaign)
            {
                if (campaign == null)
                    throw new System.ArgumentNullException();
                if (campaign.UserID < 1)
                    throw new System.Exception("Invalid user ID.");
                if (campaign.GroupID < 1)
                    throw new System.Exception("Invalid group ID.");
                if (campaign.Location == null)
                    throw new System.Exception("Invalid campaign location.");
                if (campaign.Target == null)
                    throw new System.Exception("Invalid campaign target.");

                Fenvetra.Data.Database db = new Fenvetra.Data.Database();

                // Campaign IDs are numbered per user rather than across the whole table, so the
                // same ID can occur under two different UserIDs.
                string query = "SELECT MAX(ID) FROM HL_Campaign WHERE UserID = " + campaign.UserID + ";";
                string id = db.ExecuteScalar(query).ToString();
                // An empty result means the user has no campaigns yet, and it counts as 0, so the
                // first campaign gets ID 1. If the current maximum is 7, the new ID is 8.
                campaign.ID = (id.Length < 1 ? 0 : int.Parse(id)) + 1;

                query = "INSERT INTO HL_Campaign(UserID,ID,GroupID,Name,Advertisement,Quantity,StartDate,EndDate,CampaignType,MaximumBid,AdFormatID,CreationDate,Status,Reason) ";
                // Single quotes are doubled so that text values can sit inside the SQL string
                // literals. Name, Advertisement and Reason must be non-null here. The
                // Advertisement and Reason values are also trimmed first.
                query += "VALUES(" + campaign.UserID + "," + campaign.ID + "," + campaign.GroupID + ",'" + campaign.Name.Replace("'", "''") + "','" + campaign.Advertisement.Trim().Replace("'", "''") + "'," + campaign.Quantity + ",'";
                // Dates are written as yyyyMMdd strings. MaximumBid uses the invariant culture, so
                // its decimal separator is always a dot whatever the server's culture.
                // CampaignType is stored as the integer value of the enum.
                query += campaign.StartDate.ToString("yyyyMMdd") + "','" + campaign.EndDate.ToString("yyyyMMdd") + "','" + (int)campaign.Type + "'," + campaign.MaximumBid.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + campaign.AdFormatID + ",'";
                // CreationDate depends on the campaign type. Cpc campaigns store a fixed date
                // literal instead of the creation date, Cpm campaigns keep only the day, and every
                // other type keeps the time down to the second.
                query += (campaign.Type == CampaignType.Cpc ? "18000101" :
                          ( campaign.Type == CampaignType.Cpm ? campaign.CreationDate.ToString("yyyyMMdd") : campaign.CreationDate.ToString("yyyyMMddHHmmss") ) ) + "','";
                query += (int)campaign.Status + "','" + campaign.Reason.Trim().Replace("'","''") + "');";
                db.ExecuteNonQuery(query);

                // Inserts one row per location, each tagged with the owner's UserID and the
                // campaign ID assigned above. An empty array inserts nothing.
                for (int i = 0; i < campaign.Location.Length; i++)
                {
                    query = "INSERT INTO HL_CampaignLocation(UserID,CampaignID,LocationType,CategoryID,WebsiteOwnerID,WebsiteID,ZoneID,CampaignValue,CampaignCommission,Status,Reason) ";
                    query += "VALUES(" + campaign.UserID + "," + campaign.ID + "," + (int)campaign.Location[i].Type + "," + campaign.Location[i].CategoryID + "," + campaign.Location[i].WebsiteOwnerID + ",";
                    // Value and Commission are formatted with the invariant culture so that
                    // fractions keep a dot as the separator. Status is stored as its enum integer.
                    query += campaign.Location[i].WebsiteID + "," + campaign.Location[i].ZoneID + "," + campaign.Location[i].Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + campaign.Location[i].Commission.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",'" + (int)campaign.Location[i].Status + "','";
                    query += campaign.Location[i].Reason.Trim().Replace("'", "''") + "');";
                    db.ExecuteNonQuery(query);
                }

                // Inserts one row per target, keyed like the location rows. An empty array inserts
                // nothing.
                for (int i = 0; i < campaign.Target.Length; i++)
                {
                    query = "INSERT INTO HL_CampaignTarget(UserID,CampaignID,TargetType,TargetID) ";
                    query += "VALUES(" + campaign.UserID + "," + campaign.ID + "," + (int)campaign.Target[i].Type + "," + campaign.Target[i].TargetID + ");";
                    db.ExecuteNonQuery(query);
                }

                db.Dispose();
            }
            #endregion

            #region Delete
            /// <summary>
            /// Marks campaigns as Deleted instead of removing their rows. It only matches IDs owned
            /// by userId, and rows that are already Deleted are skipped. An empty list returns
            /// before any database work.
            /// </summary>
            public void DeleteCampaign(int userId, int[] campaignIdList)
            {
                if (userId < 1)
                    throw new System.Exception("Invalid user ID.");
                if (campaignIdList == null)
                    throw new System.ArgumentNullException();
                if (campaignIdList.Length == 0)
                    return;

                // Builds an OR chain of IDs. For example, [3, 5] gives "ID=3 OR ID=5", with no
                // trailing OR after the last entry.
                string ids = "";
                for (int i = 0; i < campaignIdList.Length; i++)
                {
                    ids += "ID=" + campaignIdList[i];
                    if (i != campaignIdList.Length - 1)
                        ids += " OR ";
                }

                Fenvetra.Data.Database db = new Fenvetra.Data.Database();
                // The ID chain is wrapped in parentheses so that its ORs stay inside the UserID
                // condition. Without them, "UserID = 2 AND ID=3 OR ID=5" would also match ID 5
                // belonging to any user.
                string query = "UPDATE HL_Campaign SET Status = '" + (int)CampaignStatus.Deleted +
                        "' WHERE UserID = " + userId + " AND (" + ids + ") AND Status <> '" + (int)CampaignStatus.Deleted + "';";
                db.ExecuteNonQuery(query);
                db.Dispose();
            }
            #endregion

            #region Pause
            /// <summary>
            /// Moves the listed campaigns of one user from Active to Paused. Campaigns in any other
            /// status are not touched.
            /// </summary>
            public void PauseCampaign(int userId, int[] campaignIdList)
            {
                if (userId < 1)
                    throw new System.Exception("Invalid user ID.");
                if (campaignIdList == null)
                    throw new System.ArgumentNullException();
                if (campaignIdList.Length == 0)
                    return;

                string ids = "";
                for (int i = 0; i < campaignIdList.Length; i++)
                {
                    ids += "ID=" + campaignIdList[i];
                    if (i != campaignIdList.Length - 1)
                        ids += " OR ";
                }

                Fenvetra.Data.Database db = new Fenvetra.Data.Database();
                // The Status = Active condition makes this a strict Active-to-Paused transition,
                // and the parentheses keep the ID list scoped to userId.
                string query = "UPDATE HL_Campaign SET Status = '" + (int)CampaignStatus.Paused +
                               "' WHERE UserID = " + userId + " AND (" + ids + ") AND Status = '" + (int)CampaignStatus.Active + "';";
                db.ExecuteNonQuery(query);
                db.Dispose();
            }
            #endregion

            #region Resume
            /// <summary>
            /// The reverse of PauseCampaign: only Paused campaigns of the user go back to Active.
            /// </summary>
            public void ResumeCampaign(int userId, int[] campaignIdList)
            {
                if (userId < 1)
                    throw new System.Exception("Invalid user ID.");
                if (campaignIdList == null)
                    throw new System.ArgumentNullException();
                if (campaignIdList.Length == 0)
                    return;

                string ids = "";
                for (int i = 0; i < campaignIdList.Length; i++)
                {
                    ids += "ID=" + campaignIdList[i];
                    if (i != campaignIdList.Length - 1)
                        ids += " OR ";
                }

                Fenvetra.Data.Database db = new Fenvetra.Data.Database();
                string query = "UPDATE HL_Campaign SET Status = '" + (int)CampaignStatus.Active +
                               "' WHERE UserID = " + userId + " AND (" + ids + ") AND Status = '" + (int)CampaignStatus.Paused + "';";
                db.ExecuteNonQuery(query);
                db.Dispose();
            }
            #endregion

            #region Approve
            /// <summary>
            /// Approves campaigns given as rows of (UserID, campaign ID) pairs. Because each pair
            /// carries its own UserID, one call can span several users. Only Pending campaigns
            /// become Active, and their Reason is cleared.
            /// </summary>
            public void ApproveCampaign(int[,] campaignIdList)
            {
                if (campaignIdList == null)
                    throw new System.ArgumentNullException();
                if( campaignIdList.Length == 0 || campaignIdList.Length != campaignIdList.Length )
                    return;

                // Prepare the query
                string ids = "";
                // The Length of a two-dimensional array counts every element, so halving it gives
                // the row count for two columns. For example, {{4,10},{4,11}} has Length 4, which
                // gives 2 rows and "(UserID=4 AND ID=10) OR (UserID=4 AND ID=11)".
                int length = campaignIdList.Length / 2;
                for (int i = 0; i < length; i++)
                {
                    ids += "(UserID=" + campaignIdList[i, 0] + " AND ID=" + campaignIdList[i, 1] + ")";
                    if (i != length - 1)
                        ids += " OR ";
                }

                // Update
                Fenvetra.Data.Database db = new Fenvetra.Data.Database();
                // Clearing Reason removes any text left from an earlier decision on the campaign.
                string query = "UPDATE HL_Campaign SET Status = '" + (int)CampaignStatus.Active +
                               "', Reason='' WHERE (" + ids + ") AND Status = '" + (int)CampaignStatus.Pending + "';";
                db.ExecuteNonQuery(query);
                db.Dispose();
            }
            #endregion

            #region Disapprove
            /// <summary>
            /// Uses the same (UserID, campaign ID) pair layout as ApproveCampaign. Pending
            /// campaigns become Disapproved and store the reason, and a null reason is stored as an
            /// empty string.
            /// </summary>
            public void DisapproveCampaign(int[,] campaignIdList, string reason)
            {
                if (campaignIdList == null)
                    throw new System.ArgumentNullException();
                if (campaignIdList.Length == 0 || campaignIdList.Length != campaignIdList.Length)
                    return;

                // Prepare the query
                string ids = "";
                int length = campaignIdList.Length / 2;
                for (int i = 0; i < length; i++)
                {
                    ids += "(UserID=" + campaignIdList[i, 0] + " AND ID=" + campaignIdList[i, 1] + ")";
                    if (i != length - 1)
                        ids += " OR ";
                }

                // Update
                Fenvetra.Data.Database db = new Fenvetra.Data.Database();
                string query = "UPDATE HL_Campaign SET Status = '" + (int)CampaignStatus.Disapproved +
                               "', Reason = '" + (reason == null ? "" : reason.Replace("'", "''")) + "' WHERE (" + ids + ") AND Status = '" + (int)CampaignStatus.Pending + "';";
                db.ExecuteNonQuery(query);
                db.Dispose();
            }
            #endregion

            #region Enable
            /// <summary>
            /// Re-activates the user's Disabled campaigns and clears their Reason. Campaigns in
            /// other states, including Paused, stay as they are.
            /// </summary>
            public void EnableCampaign(int userId, int[] campaignIdList)
            {
                if (userId < 1)
                    throw new System.Exception("Invalid user ID.");
                if (campaignIdList == null)
                    throw new System.ArgumentNullException();
                if (campaignIdList.Length == 0)
                    return;

                string ids = "";
                for (int i = 0; i < campaignIdList.Length; i++)
                {
                    ids += "ID=" + campaignIdList[i];
                    if (i != campaignIdList.Length - 1)
                        ids += " OR ";
                }

                Fenvetra.Data.Database db = new Fenvetra.Data.Database();
                // Only rows currently marked Disabled match, so this undoes DisableCampaign and no
                // other transition.
                string query = "UPDATE HL_Campaign SET Status = '" + (int)CampaignStatus.Active +
                               "', Reason='' WHERE UserID = " + userId + " AND (" + ids + ") AND Status = '" + (int)CampaignStatus.Disabled + "';";
                db.ExecuteNonQuery(query);
                db.Dispose();
            }
            #endregion

            #region Disable
            /// <summary>
            /// Moves the user's Active campaigns to Disabled and records the trimmed reason. reason
            /// must be non-null.
            /// </summary>
            public void DisableCampaign(int userId, int[] campaignIdList, string reason)
            {
                if (userId < 1)
                    throw new System.Exception("Invalid user ID.");
                if (campaignIdList == null)
                    throw new System.ArgumentNullException();
                if (campaignIdList.Length == 0)
                    return;

                string ids = "";
                for (int i = 0; i < campaignIdList.Length; i++)
                {
                    ids += "ID=" + campaignIdList[i];
                    if (i != campaignIdList.Length - 1)
                        ids += " OR ";
                }
                Fenvetra.Data.Database db = new Fenvetra.Data.Database();
                string query = "UPDATE HL_Campaign SET Status = '" + (int)CampaignStatus.Disabled +
                               "', Reason = '" + reason.Trim().Replace("'", "''") + "' WHERE UserID = " + userId + " AND (" + ids +
                               ") AND Status = '" + (int)CampaignStatus.Active + "';";
                db.ExecuteNonQuery(query);
                db.Dispose();
            }
            #endregion

            #region DisableCampaignLocation
            /// <summary>
            /// Acts on one location row per campaign rather than on the campaign itself. userId is
            /// matched against WebsiteOwnerID, so it limits the change to rows for that website
            /// owner's website and zone. Each pair is (advertiser UserID, CampaignID), and only
            /// Active rows become Disabled.
            /// </summary>
            public void DisableCampaignLocation(int userId, int websiteId, int zoneId, int[,] campaignIdList, string reason)
            {
                if (campaignIdList == null)
                    throw new System.ArgumentNullException();
                if (campaignIdList.Length == 0 || campaignIdList.Length != campaignIdList.Length)
                    return;

                // Prepare the query
                string ids = "";
                // Builds the same pair chain as ApproveCampaign, but against the CampaignID column
                // of the location table.
                int length = campaignIdList.Length / 2;
                for (int i = 0; i < length; i++)
                {
                    ids += "(UserID=" + campaignIdList[i, 0] + " AND CampaignID=" + campaignIdList[i, 1] + ")";
                    if (i != length - 1)
                        ids += " OR ";
                }

                Fenvetra.Data.Database db = new Fenvetra.Data.Database();
                // reason must be non-null because it is trimmed. The website, zone and owner
                // filters sit outside the parentheses, so they apply to every pair.
                string query = "UPDATE HL_CampaignLocation SET Status = '" + (int)CampaignStatus.Disabled + "', Reason = '" + reason.Trim().Replace("'","''")
                    + "' WHERE (" + ids +  ") AND WebsiteOwnerID = " + userId + " AND WebsiteID = " + websiteId + " AND ZoneID = " + zoneId +
                    " AND Status = '" + (int)CampaignStatus.Active + "';";
                db.ExecuteNonQuery(query);
                db.Dispose();
            }
            #endregion

            #region EnableCampaignLocation
            /// <summary>
            /// Turns the listed campaigns' Disabled location rows for one owner, website and zone
            /// back to Active and clears their Reason.
            /// </summary>
            public void EnableCampaignLocation(int userId, int websiteId, int zoneId, int[,] campaignIdList, string reason)
            {
                if (campaignIdList == null)
                    throw new System.ArgumentNullException();
                if (campaignIdList.Length == 0 || campaignIdList.Length != campaignIdList.Length)
                    return;

                // Prepare the query
                string ids = "";
                int length = campaignIdList.Length / 2;
                for (int i = 0; i < length; i++)
                {
                    ids += "(UserID=" + campaignIdList[i, 0] + " AND CampaignID=" + campaignIdList[i, 1] + ")";
                    if (i != length - 1)
                        ids += " OR ";
                }

                Fenvetra.Data.Database db = new Fenvetra.Data.Database();
                string query = "UPDATE HL_CampaignLocation SET Status = '" + (int)CampaignStatus.Active + "', Reason='' WHERE (" + ids +
                    ") AND WebsiteOwnerID = " + userId + " AND WebsiteID = " + websiteId + " AND ZoneID = " + zoneId + " AND Status = '" +
                    (int)CampaignStatus.Disabled + "';";
                db.ExecuteNonQuery(query);
                db.Dispose();
            }
            #endregion

            #region DisapproveCampaignLocation
            /// <summary>
            /// Each row has four columns: advertiser UserID, CampaignID, WebsiteID and ZoneID. This
            /// lets a single call cover several websites and zones of the owner given by userId.
            /// Only Pending location rows become Disapproved.
            /// </summary>
            public void DisapproveCampaignLocation(int userId, int[,] campaignLocations, string reason)
            {
                if (campaignLocations == null)
                    throw new System.ArgumentNullException();
                if (campaignLocations.Length == 0 || campaignLocations.Length != campaignLocations.Length)
                    return;

                // Prepare the query
                string ids = "";
                // Dividing by four gives the row count for four columns. For example, a 2×4 array
                // has Length 8, which gives 2 row conditions.
                int length = campaignLocations.Length / 4;
                for (int i = 0; i < length; i++)
                {
                    ids += "(UserID=" + campaignLocations[i, 0] + " AND CampaignID=" + campaignLocations[i, 1] + " AND WebsiteID=" + campaignLocations[i, 2] +
                            " AND ZoneID=" + campaignLocations[i, 3] + ")";
                    if (i != length - 1)
                        ids += " OR ";
                }

                Fenvetra.Data.Database db = new Fenvetra.Data.Database();
                // reason must be non-null because it is trimmed before being quoted.
                string query = "UPDATE HL_CampaignLocation SET Status = '" + (int)CampaignStatus.Disapproved + "', Reason = '" + reason.Trim().Replace("'", "''")
                    + "' WHERE (" + ids + ") AND WebsiteOwnerID = " + userId + " AND Status = '" + (int)CampaignStatus.Pending + "';";
                db.ExecuteNonQuery(query);
                db.Dispose();
            }
            #endregion

            #region ApproveCampaignLocation
            /// <summary>
            /// Uses the same four-column layout as DisapproveCampaignLocation. The owner's Pending
            /// location rows become Active and their Reason is cleared.
            /// </summary>
            public void ApproveCampaignLocation(int userId, int[,] campaignLocations)
            {
                if (campaignLocations == null)
                    throw new System.ArgumentNullException();
                if (campaignLocations.Length == 0 || campaignLocations.Length != campaignLocations.Length)
                    return;

                // Prepare the query
                string ids = "";
                int length = campaignLocations.Length / 4;
                for (int i = 0; i < length; i++)
                {
                    ids += "(UserID=" + campaignLocations[i, 0] + " AND CampaignID=" + campaignLocations[i, 1] + " AND WebsiteID=" + campaignLocations[i, 2] + 
                            " AND ZoneID=" + campaignLocations[i, 3] + ")";
                    if (i != length - 1)
                        ids += " OR ";
                }

                Fenvetra.Data.Database db = new Fenvetra.Data.Database();
                string query = "UPDATE HL_CampaignLocation SET Status = '" + (int)CampaignStatus.Active + "', Reason='' WHERE (" + ids + ") AND WebsiteOwnerID = " + 
                                userId + " AND Status = '" + (int)CampaignStatus.Pending + "';";
                db.ExecuteNonQuery(query);
                db.Dispose();
            }
            #endregion

            #region Update
            /// <summary>
            /// Replaces a stored campaign in full. Header fields are overwritten from the object,
            /// and the existing location and target rows are deleted and re-inserted from Location
            /// and Target, which must be non-null. CreationDate is not rewritten. campaign.ID must
            /// identify an existing campaign of the user.
            /// </summary>
            public void UpdateCampaign(Campaign campaign)
            {
                if (campaign == null)
                    throw new System.ArgumentNullException();
                if (campaign.UserID < 1)
                    throw new System.Exception("Invalid user ID.");
                if (campaign.GroupID < 1)
                    throw new System.Exception("Invalid group ID.");
                if (campaign.ID < 1)
                    throw new System.Exception("Invalid campaign ID.");

                // The campaign, its locations and its targets are written in one transaction:
                // its old locations and targets come back when a new one cannot be written.
                Fenvetra.Data.Database db = new Fenvetra.Data.Database();
                // Every statement below reuses this one command, so all of them run on the same
                // opened connection and inside the transaction started on it.
                System.Data.Common.DbCommand command = db.GetCommandObject();
                command.Connection.Open();
                command.Transaction = command.Connection.BeginTransaction();
                try
                {
                    string query = "UPDATE HL_Campaign SET ";
                    query += "GroupID='" + campaign.GroupID + "',";
                    query += "Name='" + campaign.Name.Replace("'", "''") + "',";
                    query += "Advertisement='" + campaign.Advertisement.Trim().Replace("'", "''") + "',";
                    query += "StartDate='" + campaign.StartDate.ToString("yyyyMMdd") + "',";
                    query += "EndDate='" + campaign.EndDate.ToString("yyyyMMdd") + "',";
                    query += "CampaignType='" + (int)campaign.Type + "',";
                    query += "MaximumBid=" + campaign.MaximumBid.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
                    query += "AdFormatID=" + campaign.AdFormatID + ",";
                    query += "Quantity=" + campaign.Quantity + ",";
                    // Status is taken straight from the object, so this path can set any status
                    // without the transition conditions that the status methods above apply.
                    query += "Status='" + (int)campaign.Status + "',";
                    query += "Reason='" + campaign.Reason.Trim().Replace("'", "''") + "' ";
                    query += "WHERE UserID=" + campaign.UserID + " AND ID=" + campaign.ID + ";";
                    command.CommandText = query;
                    command.ExecuteNonQuery();

                    // Child rows are deleted before the new ones are inserted, so the stored lists
                    // are replaced rather than merged. An empty Location array leaves the campaign
                    // with no location rows.
                    query = "DELETE FROM HL_CampaignLocation WHERE UserID = " + campaign.UserID + " AND CampaignID = " + campaign.ID + ";";
                    command.CommandText = query;
                    command.ExecuteNonQuery();

                    query = "DELETE FROM HL_CampaignTarget WHERE UserID = " + campaign.UserID + " AND CampaignID = " + campaign.ID + ";";
                    command.CommandText = query;
                    command.ExecuteNonQuery();

                    for (int i = 0; i < campaign.Location.Length; i++)
                    {
                        query = "INSERT INTO HL_CampaignLocation(UserID,CampaignID,LocationType,CategoryID,WebsiteOwnerID,WebsiteID,ZoneID,CampaignValue,CampaignCommission,Status,Reason) ";
                        query += "VALUES(" + campaign.UserID + "," + campaign.ID + "," + (int)campaign.Location[i].Type + "," + campaign.Location[i].CategoryID + "," + campaign.Location[i].WebsiteOwnerID + ",";
                        query += campaign.Location[i].WebsiteID + "," + campaign.Location[i].ZoneID + "," + campaign.Location[i].Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + campaign.Location[i].Commission.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",'" + (int)campaign.Location[i].Status + "','";
                        query += campaign.Location[i].Reason.Trim().Replace("'", "''") + "');";
                        command.CommandText = query;
                        command.ExecuteNonQuery();
                    }

                    for (int i = 0; i < campaign.Target.Length; i++)
                    {
                        query = "INSERT INTO HL_CampaignTarget(UserID,CampaignID,TargetType,TargetID) ";
                        query += "VALUES(" + campaign.UserID + "," + campaign.ID + "," + (int)campaign.Target[i].Type + "," + campaign.Target[i].TargetID + ");";
                        command.CommandText = query;
                        command.ExecuteNonQuery();
                    }

                    // The commit comes only after the header, both deletes and every insert have
                    // succeeded.
                    command.Transaction.Commit();
                }
                catch
                {
                    // Rolls back and disposes the database, then rethrows the original exception
                    // with "throw;" so the caller still sees the failure and its stack trace.
                    command.Transaction.Rollback();
                    db.Dispose();
                    throw;
                }

                db.Dispose();
            }
            #endregion

            #region Get
            /// <summary>
            /// Runs three reads and assembles one Campaign from them. If no header row exists, the
            /// returned object keeps its default field values, and no exception is raised. Location
            /// and Target are only assigned when rows exist for them.
            /// </summary>
            public Campaign GetCampaign(int userId, int campaignId)
            {
                if (userId < 1)
                    throw new System.Exception("Invalid user ID.");
                if (campaignId < 1)
                    throw new System.Exception("Invalid campaign ID.");

                Campaign campaign = new Campaign();
                Fenvetra.Data.Database db = new Fenvetra.Data.Database();

                // Get the campaign
                string query = "SELECT GroupID, Name, Advertisement, StartDate, EndDate, Quantity, CampaignType, MaximumBid, AdFormatID, CreationDate, Status, Reason FROM HL_Campaign WHERE UserID = " + 
                    userId + " AND ID = " + campaignId + ";";
                System.Data.DataSet ds = db.ExecuteDataSet(query);

                // The sort order fixes the order of the Location array: by category, then owner,
                // then website, then zone.
                query = "SELECT LocationType, CategoryID, WebsiteOwnerID, WebsiteID, ZoneID, CampaignValue, CampaignCommission, Status, Reason FROM HL_CampaignLocation WHERE UserID = " +
                    userId + " AND CampaignID = " + campaignId + " ORDER BY CategoryID ASC, WebsiteOwnerID ASC, WebsiteID ASC, ZoneID ASC;";
                System.Data.DataSet locationDs = db.ExecuteDataSet(query);

                query = "SELECT TargetType, TargetID FROM HL_CampaignTarget WHERE UserID = " + userId + " AND CampaignID = " + campaignId + ";";
                System.Data.DataSet targetDs = db.ExecuteDataSet(query);

                // Columns are read by position in the SELECT order, from 0 for GroupID up to 11
                // for Reason. Each value is parsed from its string form.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    campaign.UserID = userId;
                    campaign.ID = campaignId;
                    campaign.GroupID = int.Parse(ds.Tables[0].Rows[0][0].ToString());
                    campaign.Name = ds.Tables[0].Rows[0][1].ToString();
                    campaign.Advertisement = ds.Tables[0].Rows[0][2].ToString();
                    campaign.StartDate = System.DateTime.Parse(ds.Tables[0].Rows[0][3].ToString());
                    campaign.EndDate = System.DateTime.Parse(ds.Tables[0].Rows[0][4].ToString());
                    campaign.Quantity = int.Parse(ds.Tables[0].Rows[0][5].ToString());
                    campaign.Type = (CampaignType)int.Parse(ds.Tables[0].Rows[0][6].ToString());
                    campaign.MaximumBid = double.Parse(ds.Tables[0].Rows[0][7].ToString());
                    campaign.AdFormatID = int.Parse(ds.Tables[0].Rows[0][8].ToString());
                    campaign.CreationDate = System.DateTime.Parse(ds.Tables[0].Rows[0][9].ToString());
                    campaign.Status = (CampaignStatus)int.Parse(ds.Tables[0].Rows[0][10].ToString());
                    campaign.Reason = ds.Tables[0].Rows[0][11].ToString();
                }

                if (locationDs != null && locationDs.Tables.Count > 0 && locationDs.Tables[0].Rows.Count > 0)
                {
                    // The array is sized to the row count, so it matches the number of location
                    // rows exactly.
                    campaign.Location = new CampaignLocation[locationDs.Tables[0].Rows.Count];
                    for (int i = 0; i < locationDs.Tables[0].Rows.Count; i++)
                    {
                        campaign.Location[i] = new CampaignLocation();
                        campaign.Location[i].UserID = userId;
                        campaign.Location[i].CampaignID = campaign.ID;
                        campaign.Location[i].Type = (CampaignLocationType)int.Parse(locationDs.Tables[0].Rows[i][0].ToString());
                        campaign.Location[i].CategoryID = int.Parse(locationDs.Tables[0].Rows[i][1].ToString());
                        campaign.Location[i].WebsiteOwnerID = int.Parse(locationDs.Tables[0].Rows[i][2].ToString());
                        campaign.Location[i].WebsiteID = int.Parse(locationDs.Tables[0].Rows[i][3].ToString());
                        campaign.Location[i].ZoneID = int.Parse(locationDs.Tables[0].Rows[i][4].ToString());
                        campaign.Location[i].Value = double.Parse(locationDs.Tables[0].Rows[i][5].ToString());
                        campaign.Location[i].Commission = double.Parse(locationDs.Tables[0].Rows[i][6].ToString());
                        campaign.Location[i].Status = (CampaignStatus)int.Parse(locationDs.Tables[0].Rows[i][7].ToString());
                        campaign.Location[i].Reason = locationDs.Tables[0].Rows[i][8].ToString();
                    }
                }

                if (targetDs != null && targetDs.Tables.Count > 0 && targetDs.Tables[0].Rows.Count > 0)
                {
                    // Each target row becomes one CampaignTarget carrying the requested user and
                    // campaign IDs.
                    campaign.Target = new CampaignTarget[targetDs.Tables[0].Rows.Count];
                    for (int i = 0; i < targetDs.Tables[0].Rows.Count; i++)
                    {
                        campaign.Target[i] = new CampaignTarget();
                        campaign.Target[i].UserID = userId;
                        campaign.Target[i].CampaignID = campaign.ID;
                        campaign.Target[i].Type = (CampaignTargetType)int.Parse(targetDs.Tables[0].Rows[i][0].ToString());
                        campaign.Target[i].TargetID = int.Parse(targetDs.Tables[0].Rows[i][1].ToString());
                    }
                }

                ds.Dispose();
                locationDs.Dispose();
                targetDs.Dispose();
                db.Dispose();

                return campaign;
            }
            #endregion
	}
}
