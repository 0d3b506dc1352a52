/*
 * Drives the ad serving, click redirect and conversion pages end to end. Setup runs through
 * Site.Run to create one publisher with a zone, unit, template and house ad, plus one advertiser's
 * campaigns. It returns a '|'-joined string: the serving query first, then the advertiser ID, then
 * the publisher ID. Each test fetches pages with Get or Body, takes redirect links out of the
 * served HTML with Links, and checks what reached the database by passing Query to Site.Run.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Text.RegularExpressions;
using Fenvetra.AdStation.AdServing;
using Fenvetra.AdStation.AdvertisementManagement;
using Fenvetra.AdStation.UserManagement;
using Fenvetra.AdStation.WebsiteManagement;
using Fenvetra.Data;
using Xunit;

namespace Fenvetra.AdStation.Tests
{
	/// <summary>The ad server's pages over HTTP, against the site that scripts/start serves.</summary>
	public class AdServingTests
	{
		/// <summary>
		/// Sets up a publisher's zone and an advertiser's campaigns, given as "Location:Type:bid[:country],...",
		/// and answers "the ad server's query|advertiser ID|publisher ID".
		/// </summary>
		public static string Setup(string campaigns)
		{
			User publisher = UserManagerTests.AddUser(UserType.Publisher, 0);
			int websiteId = WebsiteTests.AddWebsite(publisher.ID, WebsiteStatus.Active).ID;
			int formatId = AdTests.AddFormat("Title", "Link");
			// The unit holds two #AD slots split by '|', and #UNIT_OPTION1 takes the opt0 request
			// value. The ad template wraps field 1 (Title) in a link to field 2 (Link), so each
			// filled slot is an anchor whose text is the campaign's first advertisement line.
			int unitId = AdTests.AddUnit(AdTests.AddTemplate(formatId, "<a href=\"#AD_FIELD2\">#AD_FIELD1</a>"), "<div class=\"#UNIT_OPTION1\">#AD|#AD</div>", "Color");
			Zone zone = ZoneTests.AddZone(publisher.ID, websiteId);
			// The unit is attached to the zone after both exist and is saved with UpdateZone.
			zone.AdUnitID = unitId;
			new ZoneManager().UpdateZone(zone);
			int categoryId = CategoryTests.AddCategory().ID;

			// The publisher's HTML house ad. When no campaign can fill the unit, tests compare the
			// whole body against this content.
			DefaultAd defaultAd = new DefaultAd();
			defaultAd.UserID = publisher.ID;
			defaultAd.Type = DefaultAdType.Html;
			defaultAd.Content = "<b>House</b>";
			new DefaultAdManager().AddDefaultAd(defaultAd);

			// The advertiser's 10 is the amount the click test expects to fall to 9.69 after a
			// 0.31 charge.
			int advertiserId = UserManagerTests.AddUser(UserType.Advertiser, 10).ID;
			int groupId = CampaignGroupTests.AddGroup(advertiserId).ID;
			// Each spec reads Location:Type:bid[:country]. For example, "Zone:Cpc:0.3" yields a
			// zone-located CPC campaign bidding 0.3 whose ad text is "Ad 0.3" and whose link ends
			// in /0.3. Campaigns get IDs 1, 2, … in spec order, which the click test relies on
			// when it names campaign 2.
			foreach(string spec in campaigns.Split(','))
			{
				string[] parts = spec.Split(':');
				Campaign campaign = CampaignTests.NewCampaign(advertiserId, groupId, (CampaignType)Enum.Parse(typeof(CampaignType), parts[1]), CampaignStatus.Active);
				campaign.MaximumBid = double.Parse(parts[2]);
				// Quantity 2 lets a CPM campaign be served exactly twice before it finishes, as
				// the CPM test counts.
				campaign.Quantity = 2;
				campaign.AdFormatID = formatId;
				// A title and a link separated by a newline fill the format's two fields in order.
				campaign.Advertisement = "Ad " + parts[2] + "\nshop.example.org/" + parts[2];
				// The optional fourth part sets the country target ID on the target that
				// NewCampaign created.
				if(parts.Length > 3) campaign.Target[0].TargetID = int.Parse(parts[3]);
				// A fresh location replaces NewCampaign's, whose fixed owner, website and zone IDs
				// do not match this publisher.
				campaign.Location[0] = new CampaignLocation();
				campaign.Location[0].Type = (CampaignLocationType)Enum.Parse(typeof(CampaignLocationType), parts[0]);
				campaign.Location[0].CategoryID = categoryId;
				campaign.Location[0].WebsiteOwnerID = publisher.ID;
				campaign.Location[0].WebsiteID = websiteId;
				campaign.Location[0].ZoneID = zone.ID;
				new CampaignManager().AddCampaign(campaign);
			}

			// The query carries every ID the server needs. The advertiser and publisher IDs follow
			// after '|', so callers split the result; this works only while the query itself holds
			// no '|'.
			return "AdServer/AdServer.aspx?adunit=" + unitId + "&user=" + publisher.ID + "&website=" + websiteId + "&zone=" + zone.ID +
				"&category=" + categoryId + "&defaultad=" + defaultAd.ID + "&opt0=red|" + advertiserId + "|" + publisher.ID;
		}

		/// <summary>
		/// Runs one scalar SQL statement and returns its value as text, or null when the database
		/// returns null. Tests pass it to Site.Run for both reads and updates.
		/// </summary>
		public static string Query(string sql)
		{
			Database database = new Database();
			object value = database.ExecuteScalar(sql);
			database.Dispose();
			return value == null ? null : value.ToString();
		}

		private static HttpWebResponse Get(string path, CookieContainer cookies)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Site.Url + path);
			// Redirects stay unfollowed so that a click's 302 and its Location header can be
			// asserted. The timeout is 120000 ms, which is two minutes.
			request.AllowAutoRedirect = false;
			request.CookieContainer = cookies;
			request.Timeout = 120000;
			try
			{
				return (HttpWebResponse)request.GetResponse();
			}
			catch(WebException e)
			{
				// HTTP error statuses arrive as a WebException. Its response is returned so tests
				// can assert on the status, while failures with no response, such as a timeout,
				// are rethrown. The caller disposes the returned response.
				if(e.Response == null) throw;
				return (HttpWebResponse)e.Response;
			}
		}

		private static string Body(string path)
		{
			// Fetches without cookies and fails the test unless the status is 200, then reads the
			// whole body.
			using(HttpWebResponse response = Get(path, null))
			using(StreamReader reader = new StreamReader(response.GetResponseStream()))
			{
				Assert.Equal(HttpStatusCode.OK, response.StatusCode);
				return reader.ReadToEnd();
			}
		}

		private static string[] Links(string body)
		{
			// Matches absolute hrefs under Site.Url that point at Redirect.aspx and keeps the part
			// after Site.Url, so each link can go straight back into Get. Links come out in page
			// order, so the first slot's link is first.
			MatchCollection matches = Regex.Matches(body, "href=\"" + Regex.Escape(Site.Url) + "(AdServer/Redirect\\.aspx\\?[^\"]+)\"");
			string[] links = new string[matches.Count];
			for(int i = 0; i < links.Length; i++) links[i] = matches[i].Groups[1].Value;
			return links;
		}

		/// <summary>
		/// Two campaigns bid 0.3 and 0.5 on one zone. The higher bid fills the first slot, both
		/// redirect links appear, and two impressions are recorded, each with a client IP.
		/// </summary>
		[Fact]
		public void ZoneCampaignsAreServedIntoTheTemplatesAndRecorded()
		{
			string[] setup = Site.Run(Setup, "Zone:Cpc:0.3,Zone:Cpc:0.5").Split('|');
			string body = Body(setup[0]);

			Assert.Matches("^<div class=\"red\"><a href=\"[^\"]+\">Ad 0.5</a>\\|<a href=\"[^\"]+\">Ad 0.3</a></div>$", body);
			Assert.Equal(2, Links(body).Length);
			Assert.Equal("2", Site.Run(Query, "SELECT COUNT(*) FROM HL_AdImpression WHERE WebsiteOwnerID = " + setup[2] + " AND ClientIP <> '';"));
			// The option value is URL-decoded and then HTML-encoded: "Tom+%26+Jerry" becomes "Tom
			// & Jerry" and renders as "Tom &amp; Jerry".
			Assert.StartsWith("<div class=\"Tom &amp; Jerry\">", Body(setup[0].Replace("opt0=red", "opt0=Tom+%26+Jerry")));
		}

		[Fact]
		public void CategoryOrNetworkCampaignsFillTheUnitAsThePublisherAllows()
		{
			string[] setup = Site.Run(Setup, "Category:Cpc:0.4,Network:Cpc:0.7").Split('|');
			// The two publisher flags gate category and network campaigns. (1,0) leaves only the
			// 0.4 category ad and (0,1) only the 0.7 network ad, each with an empty second slot;
			// (0,0) leaves nothing, so the house ad is the whole body.
			string options = "UPDATE HL_PublisherOption SET ShowCategoryAd = {0}, ShowNetworkAd = {1} WHERE UserID = " + setup[2] + ";";

			Assert.Matches(">Ad 0.7</a>\\|<a [^>]+>Ad 0.4</a>", Body(setup[0]));
			Site.Run(Query, string.Format(options, 1, 0));
			Assert.Matches(">Ad 0.4</a>\\|</div>", Body(setup[0]));
			Site.Run(Query, string.Format(options, 0, 1));
			Assert.Matches(">Ad 0.7</a>\\|</div>", Body(setup[0]));
			Site.Run(Query, string.Format(options, 0, 0));
			Assert.Equal("<b>House</b>", Body(setup[0]));
		}

		[Fact]
		public void CpmCampaignIsCompletedAtItsQuantityThenTheDefaultAdIsServed()
		{
			// With Quantity 2 the campaign stays Active after the first serve and becomes Finished
			// after the second. The third request then falls back to the house ad.
			string[] setup = Site.Run(Setup, "Zone:Cpm:1").Split('|');
			string status = "SELECT Status FROM HL_Campaign WHERE UserID = " + setup[1] + ";";

			Assert.Contains(">Ad 1</a>", Body(setup[0]));
			Assert.Equal(((int)CampaignStatus.Active).ToString(), Site.Run(Query, status));
			Assert.Contains(">Ad 1</a>", Body(setup[0]));
			Assert.Equal(((int)CampaignStatus.Finished).ToString(), Site.Run(Query, status));
			Assert.Equal("<b>House</b>", Body(setup[0]));
			// Switching the house ad to the Url type renders it as a script that sets
			// window.location to the ad's content.
			Site.Run(Query, "UPDATE HL_DefaultAd SET AdType = " + (int)DefaultAdType.Url + ", Content = 'http://house.example.org' WHERE UserID = " + setup[2] + ";");
			Assert.Equal("<script type=\"text/javascript\">window.location=\"http://house.example.org\";</script>", Body(setup[0]));
		}

		[Fact]
		public void CampaignsAreTargetedToTheClientsCountry()
		{
			// 2130706432 is 127 × 2^24 and 2147483647 is 2^31 − 1, so the range maps every IPv4
			// address whose first byte is 127 to the country named Loopback, ID 90.
			Site.Run(Query, "INSERT IGNORE INTO HL_CountryTarget(ID, Name) VALUES(90, 'Loopback'), (91, 'Elsewhere');");
			Site.Run(Query, "INSERT INTO HL_IpToCountry(StartIP, EndIP, Name) VALUES(2130706432, 2147483647, 'Loopback');");
			string[] setup = Site.Run(Setup, "Zone:Cpc:0.5:91,Zone:Cpc:0.4:90").Split('|');

			// The 0.5 campaign targets country 91, so a loopback client gets only the 0.4 campaign
			// and an empty second slot.
			Assert.Matches(">Ad 0.4</a>\\|</div>", Body(setup[0]));

			// An IPv6 client is in no country: the default ad.
			Assert.Equal("<b>House</b>", Site.Run(query =>
			{
				// The server is called in process with the query's own IDs, so the client address
				// can be given as "::1".
				System.Collections.Specialized.NameValueCollection ids = HttpUtility.ParseQueryString(query.Substring(query.IndexOf('?') + 1));
				AdServer server = new AdServer();
				string ad = server.CreateAdUnit("::1", int.Parse(ids["adunit"]), int.Parse(ids["user"]), int.Parse(ids["website"]), int.Parse(ids["zone"]), int.Parse(ids["category"]), int.Parse(ids["defaultad"]));
				server.Dispose();
				return ad;
			}, setup[0]));
		}

		/// <summary>
		/// Disabling the publisher's websites makes the serving page answer 200 with an empty body
		/// and record no impression.
		/// </summary>
		[Fact]
		public void InactiveWebsiteGetsAnEmptyPage()
		{
			string[] setup = Site.Run(Setup, "Zone:Cpc:0.5").Split('|');
			Site.Run(Query, "UPDATE HL_Website SET Status = " + (int)WebsiteStatus.Disabled + " WHERE UserID = " + setup[2] + ";");

			Assert.Equal("", Body(setup[0]));
			Assert.Equal("0", Site.Run(Query, "SELECT COUNT(*) FROM HL_AdImpression WHERE WebsiteOwnerID = " + setup[2] + ";"));
		}

		/// <summary>
		/// The first link belongs to the 0.5 campaign, ID 2. The click costs 0.31, which is 0.01
		/// above the next bid of 0.3; the commission is 0.186, which is 60% of 0.31; and the
		/// advertiser's credit drops from 10 to 9.69. A cookie named
		/// HLCT&lt;advertiser&gt;-&lt;campaign&gt; is set for the click.
		/// </summary>
		[Fact]
		public void ClickRedirectsToTheAdvertiserAndIsChargedAtTheNextBid()
		{
			string[] setup = Site.Run(Setup, "Zone:Cpc:0.3,Zone:Cpc:0.5").Split('|');
			string click = Links(Body(setup[0]))[0];
			CookieContainer cookies = new CookieContainer();

			using(HttpWebResponse response = Get(click, cookies))
			{
				Assert.Equal(HttpStatusCode.Found, response.StatusCode);
				Assert.Equal("http://shop.example.org/0.5", response.Headers["Location"]);
			}
			string clicks = " FROM HL_AdClick WHERE CampaignOwnerID = " + setup[1];
			Assert.Equal("0.31", Site.Run(Query, "SELECT ROUND(ClickValue, 4)" + clicks + " AND CampaignID = 2;"));
			Assert.Equal("0.186", Site.Run(Query, "SELECT ROUND(ClickCommission, 4)" + clicks + ";"));
			Assert.Equal("9.69", Site.Run(Query, "SELECT ROUND(AdCredit, 4) FROM HL_UserExtraInfo WHERE UserID = " + setup[1] + ";"));
			Assert.NotNull(cookies.GetCookies(new Uri(Site.Url))["HLCT" + setup[1] + "-2"]);

			// A query that is not a click link still answers 200 and adds no click row, so the
			// count stays at 1.
			using(HttpWebResponse response = Get("AdServer/Redirect.aspx?" + Uri.EscapeDataString("bm90IGEgY2xpY2s="), null))
			{
				Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			}
			Assert.Equal("1", Site.Run(Query, "SELECT COUNT(*)" + clicks + ";"));
		}

		/// <summary>
		/// A conversion is recorded only when the request carries the HLCT cookie that a click set.
		/// A fresh cookie container records nothing, and once the conversion is recorded the cookie
		/// is gone.
		/// </summary>
		[Fact]
		public void ConversionIsRecordedOnlyWithTheClickCookie()
		{
			string[] setup = Site.Run(Setup, "Zone:Cpc:0.5").Split('|');
			CookieContainer cookies = new CookieContainer();
			Get(Links(Body(setup[0]))[0], cookies).Close();
			string conversion = "AdServer/Conversion.aspx?user=" + setup[1] + "&campaign=1&value=12.5";
			string recorded = "SELECT COUNT(*) FROM HL_AdClickConversion WHERE CampaignOwnerID = " + setup[1];

			Get(conversion, new CookieContainer()).Close();
			Assert.Equal("0", Site.Run(Query, recorded + ";"));

			Get(conversion, cookies).Close();
			Assert.Equal("1", Site.Run(Query, recorded + " AND CampaignID = 1 AND WebsiteOwnerID = " + setup[2] + " AND ConversionValue = 12.5;"));
			Assert.Null(cookies.GetCookies(new Uri(Site.Url))["HLCT" + setup[1] + "-1"]);

			// A fractional value under a culture that writes a decimal comma.
			Site.Run(advertiserId =>
			{
				Site.UseDecimalComma();
				// The click cookie is built in process with UrlConverter.EncodeUrl from
				// '?'-separated fields, with the advertiser ID fourth and campaign 2 fifth, so
				// ProcessConversion finds it on the current request.
				HttpContext.Current.Request.Cookies.Add(new HttpCookie("HLCT" + advertiserId + "-2", UrlConverter.EncodeUrl("1?1?1?" + advertiserId + "?2?1?20261211")));
				new ConversionTracker().ProcessConversion(int.Parse(advertiserId), 2, 2.5);
				return null;
			}, setup[1]);
			// The value is stored as 2.5 even though the thread's culture writes it as 2,5.
			Assert.Equal("1", Site.Run(Query, recorded + " AND CampaignID = 2 AND ConversionValue = 2.5;"));
		}
	}
}
