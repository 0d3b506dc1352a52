/*
 * Records a conversion against the ad click that led to it. ProcessConversion looks up the cookie
 * ClickServer set for this campaign owner and campaign, decrypts it and inserts an
 * HL_AdClickConversion row. The row holds the click ids, the click date, today's date and the
 * value. The cookie is then expired so the browser drops it.
 */
using System;
using System.Globalization;
using System.Web;

namespace Fenvetra.AdStation.AdServing
{
	/// <summary>
	/// Summary description for ConversionTracker.
	/// </summary>
	public class ConversionTracker
	{
		public ConversionTracker()
		{
		}

		public void ProcessConversion(int userId, int campaignId, double convertValue)
		{
			HttpCookieCollection cookieCollection = HttpContext.Current.Request.Cookies;
			HttpCookie adCookie = cookieCollection["HLCT" + userId + "-" + campaignId];
			string[] cookieValues = null;

			if(adCookie != null)
			{
				try
				{
					string decodedCookie = UrlConverter.DecodeUrl(adCookie.Value);
					cookieValues = decodedCookie.Split('?');

					// The first six parts must be numbers, because they go unquoted into the
					// insert. Any decrypt or format error ends the call with nothing stored.
					if(cookieValues.Length < 7)
						return;

					for(int i=0; i<6; i++)
					{
						double number;

						if(!double.TryParse(cookieValues[i], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
							return;
					}
				}
				catch(Exception) { return; }

				Fenvetra.Data.Database database = new Fenvetra.Data.Database();
				database.ExecuteNonQuery("INSERT INTO HL_AdClickConversion VALUES(" + cookieValues[0].Trim() + "," + cookieValues[1].Trim() + "," + cookieValues[2].Trim() + "," + cookieValues[3].Trim() + "," + cookieValues[4].Trim() + "," + cookieValues[5].Trim() + ",'" + cookieValues[6].Trim().Replace("'", "''") + "','" + DateTime.Now.ToString("yyyyMMdd") + "'," + convertValue.ToString(CultureInfo.InvariantCulture) + ");");
				database.Dispose();

				adCookie.Expires = System.DateTime.Now.AddDays(-2);
				HttpContext.Current.Response.Cookies.Add(adCookie);
			}
		}
	}
}
