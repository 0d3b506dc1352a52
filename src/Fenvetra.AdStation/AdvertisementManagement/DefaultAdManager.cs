/*
 * Stores, changes, removes and reads default ads in the HL_DefaultAd table, where each ad is keyed
 * by its owning user ID together with a per-user ad ID. Every method checks its arguments, creates
 * its own Database object, builds SQL text by concatenation, runs it and disposes the object, so
 * the class holds no state between calls. Text values are trimmed and their single quotes doubled
 * before quoting, and the ad type is written as its integer value.
 */
using System;
using System.Data;
using Fenvetra.Data;

namespace Fenvetra.AdStation.AdvertisementManagement
{
	public sealed class DefaultAdManager
	{
		public DefaultAdManager()
		{
		}

		public void AddDefaultAd(DefaultAd defaultAd)
		{
			if(defaultAd == null)
				throw new ArgumentNullException();
			
			if(defaultAd.UserID < 1)
				throw new Exception("Invalid user ID.");

			Database dbObj = new Database();
			string sqlStr = "SELECT MAX(ID) FROM HL_DefaultAd WHERE UserID = " + defaultAd.UserID + ";";
            string maxIdStr = dbObj.ExecuteScalar(sqlStr).ToString();

            // IDs are numbered per user: if the user's highest stored ID is 4 the new ad gets 5,
            // and an empty result string (no MAX value) gives 1.
            defaultAd.ID = (maxIdStr.Length < 1 ? 0 : int.Parse(maxIdStr)) + 1;

			sqlStr  = "INSERT INTO HL_DefaultAd(UserID, ID, Name, AdType, Content) ";
			// The ID chosen above is written with the row and also stays on the passed object, so
			// the caller can read it after the call.
			sqlStr += "VALUES(" + defaultAd.UserID + "," + defaultAd.ID + ",'" + defaultAd.Name.Trim().Replace("'", "''") + "','" + (int)defaultAd.Type + "','" + defaultAd.Content.Trim().Replace("'", "''") + "');";

			dbObj.ExecuteNonQuery(sqlStr);

			dbObj.Dispose();
		}

		public void DeleteDefaultAd(int userId, int[] adIdList)
		{
			if(userId < 1)
				throw new Exception("Invalid user ID.");

			if(adIdList == null)
				throw new ArgumentNullException();

			if(adIdList.Length == 0)
				return;

			string sqlStr = string.Empty;

			// Joins the IDs into an OR list, e.g. {3, 7} gives "ID=3 OR ID=7"; the parentheses
			// added below keep the UserID condition applied to every ID.
			for(int i = 0; i < adIdList.Length; i++)
			{
				sqlStr += "ID=" + adIdList[i];
				
				if(i != adIdList.Length - 1)
					sqlStr += " OR ";
			}

			Database dbObj = new Database();
            
			dbObj.ExecuteNonQuery("DELETE FROM HL_DefaultAd WHERE UserID = " + userId + " AND (" + sqlStr + ");");
            
			dbObj.Dispose();
		}

		public void UpdateDefaultAd(DefaultAd defaultAd)
		{
			if(defaultAd == null)
				throw new ArgumentNullException();
			
			if(defaultAd.UserID < 1)
				throw new Exception("Invalid user ID.");

			if(defaultAd.ID < 1)
				throw new Exception("Invalid default ad ID.");

			Database dbObj = new Database();
			string sqlStr  = "UPDATE HL_DefaultAd SET ";
			
			sqlStr += "Name='" + defaultAd.Name.Trim().Replace("'", "''") + "',";
            sqlStr += "Content='" + defaultAd.Content.Trim().Replace("'", "''") + "',";
			sqlStr += "AdType='" + (int)defaultAd.Type + "' ";
			
			sqlStr += "WHERE UserID=" + defaultAd.UserID + " AND ID=" + defaultAd.ID + ";";

			dbObj.ExecuteNonQuery(sqlStr);
			
			dbObj.Dispose();
		}

		public DefaultAd GetDefaultAd(int userId, int defaultAdId)
		{
			if(userId < 1)
				throw new Exception("Invalid user ID.");

			if(defaultAdId < 1)
				throw new Exception("Invalid default ad ID.");

			DefaultAd defaultAdObj = new DefaultAd();
			Database dbObj = new Database();

			string sqlStr  = "SELECT Name, Content, AdType FROM HL_DefaultAd WHERE UserID = " + userId + " AND ID = " + defaultAdId + ";";
            
			DataSet dataSet = dbObj.ExecuteDataSet(sqlStr);

			// When no row matches, the method still returns the newly constructed DefaultAd, with
			// none of these fields set, rather than null.
			if(dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
			{
				defaultAdObj.UserID		= userId;
				defaultAdObj.ID			= defaultAdId;
				defaultAdObj.Name		= dataSet.Tables[0].Rows[0][0].ToString();
				defaultAdObj.Content	= dataSet.Tables[0].Rows[0][1].ToString();
				// AdType is read through its text form and parsed, so the value converts to the
				// enum whether the column holds it as a number or as text.
				defaultAdObj.Type		= (DefaultAdType)int.Parse(dataSet.Tables[0].Rows[0][2].ToString());
			}

			dataSet.Dispose();
			dbObj.Dispose();

			return defaultAdObj;
		}
	}
}
