/*
 * Turns an encrypted click token into a recorded click and the URL the visitor is sent to.
 * ProcessClick decrypts the token through UrlConverter and checks its shape. SaveClickData then
 * charges cost-per-click campaigns, inserts an HL_AdClick row and sets a per-campaign cookie that
 * ConversionTracker later reads back. A live HttpContext is needed, because the cookie is added to
 * the current response.
 */
using System;
using System.Globalization;
using System.Web;
using Fenvetra.AdStation.AdvertisementManagement;

namespace Fenvetra.AdStation.AdServing
{
	/// <summary>
	/// Summary description for ClickServer.
	/// </summary>
	public class ClickServer
	{
		public ClickServer()
		{
		}

		/// <summary>
		/// Returns null when the token is blank, cannot be decrypted or fails the field checks;
		/// otherwise the click is saved before part 10 is returned as the URL.
		/// </summary>
		public string ProcessClick(string encryptedUrl)
		{
			string url = null;

			if(encryptedUrl != null && encryptedUrl.Trim().Length > 0)
			{
				string[] clickInfo = DecodeInformation(encryptedUrl.Trim());

				if(clickInfo != null)
				{
					SaveClickData(clickInfo);
					url = clickInfo[10];
				}
			}

			return url;
		}

		private string[] DecodeInformation(string encryptedUrl)
		{
			string decodedUrl = null;

			try
			{
				decodedUrl = UrlConverter.DecodeUrl(encryptedUrl.Trim());
			}
			catch(Exception) { return null; }

			// Parts by position: 0 client IP, 1 ad unit, 2 website owner, 3 website, 4 zone, 5
			// campaign owner, 6 campaign, 7 click value, 8 commission, 9 campaign type, 10 target
			// URL.
			string[] urlItem = decodedUrl.Split('?');

			if(urlItem.Length < 11)
				return null;

			// Parts 1 to 9 must parse as invariant-culture numbers, because SaveClickData puts
			// them unquoted into SQL and parses parts 7 and 9.
			for(int i=1; i<10; i++)
			{
				double number;

				if(!double.TryParse(urlItem[i], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
					return null;
			}

			return urlItem;
		}

		private void SaveClickData(string[] clickInfo)
		{
			Fenvetra.Data.Database database = new Fenvetra.Data.Database();

			// Only cost-per-click campaigns are charged. For example, a credit of 5.00 and a click
			// value of 0.25 leave 4.75. With a credit of 0.10 nothing is deducted, yet the click
			// row below is still inserted.
			if (int.Parse(clickInfo[9]) == (int)CampaignType.Cpc)
			{
				double userCredit = 0;

				// A missing row or an unreadable value leaves the credit at 0, so no deduction is
				// made.
				try
				{
					userCredit = double.Parse(database.ExecuteScalar("SELECT AdCredit FROM HL_UserExtraInfo WHERE UserID = '" + clickInfo[5].Replace("'", "''") +"';").ToString());
				}
				catch(Exception) { }

				if(userCredit >= double.Parse(clickInfo[7], CultureInfo.InvariantCulture))
				{
					userCredit = userCredit - double.Parse(clickInfo[7], CultureInfo.InvariantCulture);
					database.ExecuteNonQuery("UPDATE HL_UserExtraInfo SET AdCredit = " + userCredit.ToString(CultureInfo.InvariantCulture) + " WHERE UserID = '" + clickInfo[5].Replace("'", "''") + "';");
				}
			}

			string date = DateTime.Now.ToString("yyyyMMdd");

			string qry = "INSERT INTO HL_AdClick(WebsiteOwnerID, WebsiteID, ZoneID, CampaignOwnerID, CampaignID, AdUnitID, ClientIP, ClickDate, ClickValue, ClickCommission) ";
			qry += "VALUES(" + clickInfo[2] + "," + clickInfo[3] + "," + clickInfo[4] + "," + clickInfo[5] + "," + clickInfo[6] + "," + clickInfo[1];
			qry += ",'" + clickInfo[0].Replace("'", "''") + "','" + date + "'," + clickInfo[7] + "," + clickInfo[8] + ");";

			database.ExecuteNonQuery(qry);
			database.Dispose();

			// Save cookie for conversion
			HttpCookie cookie = new HttpCookie("HLCT" + clickInfo[5] + "-" + clickInfo[6]);
			// This layout matches what ConversionTracker expects: six numeric ids separated by
			// '?', then the click date.
			cookie.Value = UrlConverter.EncodeUrl(clickInfo[2] + "?" + clickInfo[3] + "?" + clickInfo[4] + "?" + clickInfo[5] + "?" + clickInfo[6] + "?" + clickInfo[1] + "?" + date);

			cookie.Expires = DateTime.Now.AddDays(30);

			HttpContext.Current.Response.Cookies.Add(cookie);
		}
	}
}
