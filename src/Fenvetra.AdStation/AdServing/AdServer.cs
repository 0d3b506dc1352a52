/*
 * Builds the HTML for one ad unit in a publisher's zone and records what it showed. CreateAdUnit
 * first checks that the publisher and website are active, then loads the unit, ad and format
 * templates. It picks campaigns, taking zone campaigns first and then category or network
 * campaigns, fills the templates, and writes impressions. CreateAdUnit fills instance fields
 * (counts, link field, options, click link, zone, revenue share) that the private helpers read
 * during the same call, so those helpers depend on that order. Count-based campaigns are marked
 * completed once their quantity is reached. The instance owns a Database, which Dispose or the
 * finalizer releases.
 */
using System;
using System.Web;
using System.Data;
using System.Collections;
using System.Globalization;


using Fenvetra.AdStation.AdvertisementManagement;
using Fenvetra.AdStation.WebsiteManagement;
using Fenvetra.Configuration;
using Fenvetra.Data;


namespace Fenvetra.AdStation.AdServing {
	/// <summary>
	/// Fields are overwritten on every CreateAdUnit call and read by the helpers during it, so one
	/// instance carries the state of the most recent call.
	/// </summary>
	public class AdServer : System.IDisposable{
		/// <summary>
		/// Set by IsValidZone from the publisher's RevenueShare and multiplied by the click price
		/// in CreateAd. It is left unchanged when the zone check fails.
		/// </summary>
		private double revenueShare = 0;
		private bool disposed = false;
		private Database db = new Database();

		/// <summary>
		/// Each of these is half the line count of the matching definition column (see CountField).
		/// </summary>
		private int optionCount = 0;
		private int formatCount = 0;
		/// <summary>
		/// Number of "#AD" tags in the unit template. It caps how many ads are rendered and
		/// recorded, and it sets the query LIMIT in SelectAdvertisement.
		/// </summary>
		private int adCount = 0;

		/// <summary>
		/// Index of the ad field that holds the target URL. The starting value of -1 matches no
		/// field index.
		/// </summary>
		private int linkField = -1;

		private ArrayList unitOptions = new ArrayList();

		/// <summary>
		/// Base address of Redirect.aspx plus a '?'-separated prefix (ip?unit?user?website?zone)
		/// that CreateAd extends for every link.
		/// </summary>
		private string clickLink = "";
		private string clickLinkQuery = "";		

		private ZoneManager zoneManager = new ZoneManager();
		/// <summary>
		/// Zone of the current request. GetMinimumCpc reads its MinimumCpc for zone-located
		/// campaigns.
		/// </summary>
		private Zone adZone = null;
		private AdministratorSetting adminSetting = new AdministratorSetting();

		public AdServer(){
		}

		/// <summary>
		/// The finalizer releases the database only if Dispose has not already done so.
		/// </summary>
		~AdServer(){
			if(!disposed) Disposing();
		}

		/// <summary>
		/// The disposed flag keeps the database from being disposed twice, and SuppressFinalize
		/// skips the finalizer afterwards.
		/// </summary>
		public void Dispose(){
			if(!disposed){
				Disposing();
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Returns "" when the user or website is not active, when the ad unit has no template row,
		/// or when no campaign matches and defaultAdId is 0.
		/// </summary>
		public string CreateAdUnit(string clientIp, int adUnitId, int userId, int websiteId, int zoneId, int categoryId, int defaultAdId){
			if(!IsValidZone(userId, websiteId)) return "";

			// Options from an earlier call on this instance must not leak into this unit.
			unitOptions.Clear();

			// IPv6 or empty addresses become 0 (see IpToInteger).
			ulong ip = IpToInteger(clientIp);
			adZone = zoneManager.GetZone(userId, websiteId, zoneId);

			// asuming that adserver directory is located in root
			Uri requestUrl = HttpContext.Current.Request.Url;
			string appPath = HttpContext.Current.Request.ApplicationPath;
			if(!appPath.EndsWith("/")) appPath += "/"; 			
			clickLink = "http://" + requestUrl.Host + appPath + "AdServer/Redirect.aspx";

			clickLinkQuery = clientIp + "?" + adUnitId + "?" + userId + "?" + websiteId + "?" + zoneId;			

			string output = "";

			DataSet data = SelectAdTemplate(adUnitId);
			if(data != null && data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0){
				// Column order comes from SelectAdTemplate: 0 unit template, 1 option definition,
				// 2 ad template, 3 field definition, 4 link field index.
				string unitTemplate = data.Tables[0].Rows[0][0].ToString();
				string adTemplate = data.Tables[0].Rows[0][2].ToString();
				this.linkField = int.Parse(data.Tables[0].Rows[0][4].ToString());				

				this.optionCount = CountField(data.Tables[0].Rows[0][1].ToString());
				this.formatCount = CountField(data.Tables[0].Rows[0][3].ToString());
				
				// Reads query values opt0, opt1, and so on. It stops at the first missing or empty
				// one, so later options are dropped, and each value is HTML-encoded before it is
				// stored.
				for(int i = 0; i < optionCount; i++){
					string option = HttpContext.Current.Request.QueryString["opt" + i];

					if(option == null || option == "") break;

					unitOptions.Add(HttpContext.Current.Server.HtmlEncode(option));
				}

				// count #AD tag
				this.adCount = 0;
				// Each search starts one character past the previous match. "#AD<br>#AD" gives 2.
				int index = unitTemplate.IndexOf("#AD");
				while(index > -1){
					adCount++;
					index = unitTemplate.IndexOf("#AD", index+1);
				}

				// select advertisement
				DataSet adData = SelectAdvertisement(ip, userId, websiteId, zoneId, categoryId);
				if(adData != null && adData.Tables.Count > 0 && adData.Tables[0].Rows.Count > 0){
					string[] ads = BindAdTemplate(adTemplate, adData);
					output = BindAdUnitTemplate(unitTemplate, ads);

					// Impressions are stored only for campaign ads, never for the default ad.
					SaveAdImpression(adUnitId, userId, websiteId, zoneId, adData, clientIp);
				} else {
					if(defaultAdId != 0){
						output = GetDefaultAd(userId, defaultAdId);
					}
				}

				if(adData != null) adData.Dispose();
			}
			if(data != null) data.Dispose();

			return output;
		}

		private ulong IpToInteger(string ip){
			if(ip.Length > 0 && ip.IndexOf(':') < 0){
				ulong address = 0;
				string[] parts = ip.Split('.');
				for(int i = parts.Length-1; i >= 0; i--){
					address += (ulong)((int.Parse(parts[i])%256) * Math.Pow(256, 3-i));
				}
				return address;
			}

			return 0;
		}

		/// <summary>
		/// Trims the text, splits it on '\n' and halves the line count with integer division. Both
		/// 4 and 5 lines give 2, and an empty definition gives 0.
		/// </summary>
		private int CountField(string fieldData){
			string data = fieldData.Trim();
			string[] parts = data.Split('\n');

			return parts.Length / 2;
		}

		/// <summary>
		/// Returns the stored content. A Url-type ad is wrapped in a script that sets
		/// window.location, other types are returned as stored, and a missing row gives "".
		/// </summary>
		private string GetDefaultAd(int userId, int defaultAdId){
			DataSet data = db.ExecuteDataSet("SELECT AdType, Content FROM HL_DefaultAd WHERE UserID = " + userId + " AND ID = " + defaultAdId + ";");

			string output = "";

			if(data != null && data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0){
				output = data.Tables[0].Rows[0][1].ToString();
				DefaultAdType type = (DefaultAdType)int.Parse(data.Tables[0].Rows[0][0].ToString());
				if(output != null && output.Trim().Length > 0){
					if(type == DefaultAdType.Url) output = "<script type=\"text/javascript\">window.location=\"" + output + "\";</script>";
				}

				data.Dispose();
			}

			return output;
		}

		/// <summary>
		/// Copies text between "#AD" tags and puts the next ad string in place of each tag, in
		/// order. Tags beyond the ads are dropped: "A#ADB#ADC" with one ad "x" gives "AxBC".
		/// </summary>
		private string BindAdUnitTemplate(string unitTemplate, string[] adData){
			int i = 0;
			int adIndex = 0;
			int tempStart = 0;
			string output = "";
			while(i < unitTemplate.Length){
				if(unitTemplate[i] == '#' && i+2 < unitTemplate.Length){
					if(unitTemplate.Substring(i, 3) == "#AD"){
						output += unitTemplate.Substring(tempStart, i-tempStart);
						if(adIndex < adData.Length) output += adData[adIndex++];

						tempStart = i+3;
						// With the loop's i++, this moves the scan just past the three-character
						// tag.
						i = i + 2;
					}
				}

				i++;
			}

			// Appends any text after the last tag.
			if(tempStart < unitTemplate.Length) output += unitTemplate.Substring(tempStart);

			// replace options
			for(int j = 0; j < optionCount; j++){
				// "#UNIT_OPTION1" maps to unitOptions[0], and options without a value become "".
				output = output.Replace("#UNIT_OPTION" + (j+1), (j < unitOptions.Count) ? unitOptions[j].ToString() : "");
			}

			return output;
		}

		private string[] BindAdTemplate(string adTemplate, DataSet adData){
			// The array is sized to the row count, but only the first min(rows, adCount) entries
			// are filled. The extra row fetched for pricing is never rendered, and null entries
			// add nothing when concatenated.
			string[] output = new string[adData.Tables[0].Rows.Count];

			int len = adData.Tables[0].Rows.Count < adCount ? adData.Tables[0].Rows.Count : adCount;
			for(int i = 0; i < len; i++){
				// The following row is passed so the price can be set from the next bid.
				output[i] = CreateAd(adTemplate, adData.Tables[0].Rows[i], (i < adData.Tables[0].Rows.Count - 1) ? adData.Tables[0].Rows[i+1] : null);
			}

			return output;
		}

		/// <summary>
		/// Splits the HTML-encoded, trimmed ad text on '\n'. Line i replaces "#AD_FIELD(i+1)", and
		/// missing lines become "". Only the link field is rewritten into a redirect URL.
		/// </summary>
		private string CreateAd(string template, DataRow data, DataRow nextData){
			double cpc = 0;
			double revCpc = 0;

			string output = template;
			string[] fields = HttpContext.Current.Server.HtmlEncode(data[0].ToString()).Trim().Split('\n');

			for(int i = 0; i < formatCount; i++){				
				string fieldData = i < fields.Length ? fields[i] : "";

				if(i == linkField && fieldData.Length > 0){					
					if(!fieldData.StartsWith("http://") && !fieldData.StartsWith("https://")){
						fieldData = "http://" + fieldData;
					}

					// Row columns follow the SELECT in SelectAdvertisement: 1 owner UserID, 2
					// campaign ID, 3 CampaignType, 4 Quantity, 5 MaximumBid, 6 LocationType.
					// Non-Cpc campaigns keep cpc and revCpc at 0.
					CampaignType type = (CampaignType)int.Parse(data[3].ToString());
					if(type == CampaignType.Cpc){
						cpc = GetMinimumCpc(data, nextData);
						revCpc = cpc * revenueShare;
					}

					// InvariantCulture keeps '.' as the decimal mark. With a price of 0.25 and a
					// share of 0.7 the tail reads "?owner?campaign?0.25?0.175?type?url", and the
					// URL is encoded again after UrlConverter.EncodeUrl.
					fieldData = clickLinkQuery + "?" + data[1] + "?" + data[2] + "?" + cpc.ToString(CultureInfo.InvariantCulture) + "?" + revCpc.ToString(CultureInfo.InvariantCulture) + "?" + data[3] + "?" + HttpContext.Current.Server.UrlEncode(fieldData);
					fieldData = clickLink + "?" + HttpContext.Current.Server.UrlEncode(UrlConverter.EncodeUrl(fieldData));
				}

				output = output.Replace("#AD_FIELD" + (i+1), fieldData);
			}

			return output;
		}

		/// <summary>
		/// Charges one cent above the next bid when this bid is higher, and this bid otherwise. A
		/// bid of 0.50 over 0.30 gives 0.31, and 0.30 against 0.30 gives 0.30.
		/// </summary>
		private double GetMinimumCpc(DataRow data, DataRow nextData){
			double cpc = 0;
			double maximumBid = double.Parse(data[5].ToString());
			CampaignLocationType location = (CampaignLocationType)int.Parse(data[6].ToString());

			if(nextData != null){
				cpc = double.Parse(nextData[5].ToString());
				if(maximumBid > cpc) cpc += 0.01; else cpc = maximumBid;
			}

			// With no next row, or a result of 0, the price falls back to the lower of the own bid
			// and a floor: the zone minimum for zone campaigns, the admin minimum for the rest. A
			// bid of 0.05 with a floor of 0.10 gives 0.05.
			if(cpc == 0){
				if(location == CampaignLocationType.Zone){
					cpc = maximumBid < adZone.MinimumCpc ? maximumBid : adZone.MinimumCpc;
				} else {
					double adminMinCpc = double.Parse(adminSetting["MinimumCpc"], CultureInfo.InvariantCulture);
					cpc = maximumBid < adminMinCpc ? maximumBid : adminMinCpc;
				}
			}

			return cpc;
		}

		/// <summary>
		/// CreateAdUnit reads the columns of this query by position.
		/// </summary>
		private DataSet SelectAdTemplate(int adUnitId){
			string sql = "SELECT A.Template, A.Options, B.Template, C.FieldDefinition, C.LinkField FROM HL_AdUnit AS A, HL_AdTemplate AS B, HL_AdFormat AS C " +
						"WHERE A.ID = " + adUnitId + " AND B.ID = A.TemplateID AND C.ID = B.AdFormatID;";

			return this.db.ExecuteDataSet(sql);
		}

		/// <summary>
		/// CreateAdUnit's path compares both flags with the string "1".
		/// </summary>
		private DataSet SelectPublisherOption(int userId){
			string sql = "SELECT ShowCategoryAd, ShowNetworkAd FROM HL_PublisherOption WHERE UserID = " + userId + ";";

			return this.db.ExecuteDataSet(sql);
		}

		/// <summary>
		/// Finds the country whose IP range holds the address. If there is no match or the value is
		/// not numeric, the result is -1, so only campaigns targeting country 0 pass the target
		/// filter.
		/// </summary>
		private int GetCountryId(ulong ip){
			object id = this.db.ExecuteScalar("SELECT A.ID FROM HL_CountryTarget AS A, HL_IpToCountry AS B WHERE " +
									"B.StartIP <= " + ip + " AND B.EndIP >= " + ip + " AND A.Name = B.Name;");

			int countryId;
			try{
				countryId = id == null ? -1 : int.Parse(id.ToString());
			} catch(Exception){
				countryId = -1;
			}

			return countryId;
		}

		/// <summary>
		/// Zone campaigns come first, ordered by CampaignType descending, then creation date and
		/// bid. Cpc campaigns need a bid within the advertiser's AdCredit, while Cpm and Cpd
		/// campaigns do not. The LIMIT of adCount+1 leaves one row to price the last ad shown.
		/// </summary>
		private DataSet SelectAdvertisement(ulong ip, int userId, int websiteId, int zoneId, int categoryId){
			string sql = "";

			int countryId = GetCountryId(ip);

			sql = "SELECT A.Advertisement, A.UserID, A.ID, A.CampaignType, A.Quantity, A.MaximumBid, B.LocationType FROM " +
				"HL_Campaign AS A, HL_CampaignLocation AS B, HL_CampaignTarget AS E, HL_AdZone AS F, HL_AdUnit AS G, HL_CampaignGroup AS H, HL_AdTemplate I, HL_UserExtraInfo AS J ";

			// select from zone campaign first
			sql += "WHERE" +
				"(B.WebsiteOwnerID = " + userId + " AND B.WebsiteID = " + websiteId + " AND B.ZoneID = " + zoneId + " AND B.LocationType = '" + (int)CampaignLocationType.Zone + "') AND " +
				"(B.Status = '" + (int)RecordStatus.Active + "') AND " +
				"((E.UserID = B.UserID AND E.CampaignID = B.CampaignID AND E.TargetType = " + (int)CampaignTargetType.Country + " AND E.TargetID = " + countryId + ") OR (E.UserID = B.UserID AND E.CampaignID = B.CampaignID AND E.TargetType = " + (int)CampaignTargetType.Country + " AND E.TargetID = 0)) AND " +
				"(F.UserID = " + userId + " AND F.WebsiteID = " + websiteId + " AND F.ID = " + zoneId + ") AND (G.ID = F.AdUnitID) AND " +
				"(I.ID = G.TemplateID) AND (H.UserID = B.UserID AND H.Status = '" + (int)RecordStatus.Active + "') AND " +
				"(J.UserID = E.UserID) AND " +
				"((A.UserID = E.UserID AND A.ID = E.CampaignID AND A.AdFormatID = I.AdFormatID AND A.GroupID = H.ID AND A.Status = '" + (int)RecordStatus.Active + "' AND A.CampaignType = '" + (int)CampaignType.Cpc + "' AND A.MaximumBid <= J.AdCredit) OR " +
				"(A.UserID = E.UserID AND A.ID = E.CampaignID AND A.AdFormatID = I.AdFormatID AND A.GroupID = H.ID AND A.Status = '" + (int)RecordStatus.Active + "' AND A.CampaignType = '" + (int)CampaignType.Cpm + "') OR " +
				"(A.UserID = E.UserID AND A.ID = E.CampaignID AND A.AdFormatID = I.AdFormatID AND A.GroupID = H.ID AND A.Status = '" + (int)RecordStatus.Active + "' AND A.CampaignType = '" + (int)CampaignType.Cpd + "')) " +
				"ORDER BY A.CampaignType DESC, A.CreationDate ASC, A.MaximumBid DESC LIMIT " + (adCount+1) + ";";

			DataSet zoneCampaignData = db.ExecuteDataSet(sql);

			int count = 0;
			if(zoneCampaignData != null && zoneCampaignData.Tables.Count > 0 && zoneCampaignData.Tables[0].Rows.Count > 0){
				// With 3 tags and 1 zone row, count is 2. If the zone already returned adCount+1
				// rows, count is -1 and no fill happens.
				count = adCount - zoneCampaignData.Tables[0].Rows.Count;
			} else {
				count = adCount;
			}

			if(count > 0){
				// check publisher option
				DataSet optionData = SelectPublisherOption(userId);
				// Expects one option row for the publisher.
				string showCategoryAd = optionData.Tables[0].Rows[0][0].ToString();
				string showNetworkAd = optionData.Tables[0].Rows[0][1].ToString();

				if(showCategoryAd == "1" || showNetworkAd == "1"){
					// With both flags set, a single query takes campaigns from the given category
					// or from the network.
					if(showCategoryAd == "1" && showNetworkAd == "1"){
						// select general advertisement
						sql = "SELECT A.Advertisement, A.UserID, A.ID, A.CampaignType, A.Quantity, A.MaximumBid, B.LocationType FROM " +
							"HL_Campaign AS A, HL_CampaignLocation AS B, HL_CampaignTarget AS E, HL_AdZone AS F, HL_AdUnit AS G, HL_CampaignGroup AS H, HL_AdTemplate I, HL_UserExtraInfo AS J " +
							"WHERE" +
							"((B.CategoryID = " + categoryId +" AND B.LocationType = '" + (int)CampaignLocationType.Category + "') OR (B.LocationType = '" + (int)CampaignLocationType.Network + "')) AND " +
							"(B.Status = '" + (int)RecordStatus.Active + "') AND " +
							"((E.UserID = B.UserID AND E.CampaignID = B.CampaignID AND E.TargetType = " + (int)CampaignTargetType.Country + " AND E.TargetID = " + countryId + ") OR (E.UserID = B.UserID AND E.CampaignID = B.CampaignID AND E.TargetType = " + (int)CampaignTargetType.Country + " AND E.TargetID = 0)) AND " +
							"(F.UserID = " + userId + " AND F.WebsiteID = " + websiteId + " AND F.ID = " + zoneId + ") AND (G.ID = F.AdUnitID) AND (I.ID = G.TemplateID) AND " +
							"(H.UserID = B.UserID AND H.Status = '" + (int)RecordStatus.Active + "') AND " +
							"(J.UserID = E.UserID) AND " +
							"(A.UserID = E.UserID AND A.ID = E.CampaignID AND A.AdFormatID = I.AdFormatID AND A.GroupID = H.ID AND A.Status = '" + (int)RecordStatus.Active + "' AND A.MaximumBid <= J.AdCredit)" +
							"ORDER BY A.MaximumBid DESC LIMIT " + (count+1) +";";
					} else if(showCategoryAd == "1"){
						// select category advertisement
						sql = "SELECT A.Advertisement, A.UserID, A.ID, A.CampaignType, A.Quantity, A.MaximumBid, B.LocationType FROM " +
							"HL_Campaign AS A, HL_CampaignLocation AS B, HL_CampaignTarget AS E, HL_AdZone AS F, HL_AdUnit AS G, HL_CampaignGroup AS H, HL_AdTemplate I, HL_UserExtraInfo AS J " +
							"WHERE" +
							"(B.CategoryID = " + categoryId +" AND B.LocationType = '" + (int)CampaignLocationType.Category + "') AND " +
							"(B.Status = '" + (int)RecordStatus.Active + "') AND " +
							"((E.UserID = B.UserID AND E.CampaignID = B.CampaignID AND E.TargetType = " + (int)CampaignTargetType.Country + " AND E.TargetID = " + countryId + ") OR (E.UserID = B.UserID AND E.CampaignID = B.CampaignID AND E.TargetType = " + (int)CampaignTargetType.Country + " AND E.TargetID = 0)) AND " +
							"(F.UserID = " + userId + " AND F.WebsiteID = " + websiteId + " AND F.ID = " + zoneId + ") AND (G.ID = F.AdUnitID) AND (I.ID = G.TemplateID) AND " +
							"(H.UserID = B.UserID AND H.Status = '" + (int)RecordStatus.Active + "') AND " +
							"(J.UserID = E.UserID) AND " +
							"(A.UserID = E.UserID AND A.ID = E.CampaignID AND A.AdFormatID = I.AdFormatID AND A.GroupID = H.ID AND A.Status = '" + (int)RecordStatus.Active + "' AND A.MaximumBid <= J.AdCredit)" +
							"ORDER BY A.MaximumBid DESC LIMIT " + (count+1) +";";
					} else if(showNetworkAd == "1"){
						// select network advertisement
						sql = "SELECT A.Advertisement, A.UserID, A.ID, A.CampaignType, A.Quantity, A.MaximumBid, B.LocationType FROM " +
							"HL_Campaign AS A, HL_CampaignLocation AS B, HL_CampaignTarget AS E, HL_AdZone AS F, HL_AdUnit AS G, HL_CampaignGroup AS H, HL_AdTemplate I, HL_UserExtraInfo AS J " +
							"WHERE" +
							"(B.LocationType = '" + (int)CampaignLocationType.Network + "') AND " +
							"(B.Status = '" + (int)RecordStatus.Active + "') AND " +
							"((E.UserID = B.UserID AND E.CampaignID = B.CampaignID AND E.TargetType = " + (int)CampaignTargetType.Country + " AND E.TargetID = " + countryId + ") OR (E.UserID = B.UserID AND E.CampaignID = B.CampaignID AND E.TargetType = " + (int)CampaignTargetType.Country + " AND E.TargetID = 0)) AND " +
							"(F.UserID = " + userId + " AND F.WebsiteID = " + websiteId + " AND F.ID = " + zoneId + ") AND (G.ID = F.AdUnitID) AND (I.ID = G.TemplateID) AND " +
							"(H.UserID = B.UserID AND H.Status = '" + (int)RecordStatus.Active + "') AND " +
							"(J.UserID = E.UserID) AND " +
							"(A.UserID = E.UserID AND A.ID = E.CampaignID AND A.AdFormatID = I.AdFormatID AND A.GroupID = H.ID AND A.Status = '" + (int)RecordStatus.Active + "' AND A.MaximumBid <= J.AdCredit)" +
							"ORDER BY A.MaximumBid DESC LIMIT " + (count+1) +";";
					}

					// Category and network rows are ordered by bid alone and limited to count+1.
					DataSet adData = db.ExecuteDataSet(sql);
					if(adData != null && adData.Tables.Count > 0 && adData.Tables[0].Rows.Count > 0){
						for(int i = 0; i < adData.Tables[0].Rows.Count; i++){
							// Values are copied into the zone table by position, so the seven
							// columns line up. The rows are appended, so zone ads stay ahead of
							// them.
							DataRow newRow = zoneCampaignData.Tables[0].NewRow();
							newRow[0] = adData.Tables[0].Rows[i][0].ToString();
							newRow[1] = adData.Tables[0].Rows[i][1].ToString();
							newRow[2] = adData.Tables[0].Rows[i][2].ToString();
							newRow[3] = adData.Tables[0].Rows[i][3].ToString();
							newRow[4] = adData.Tables[0].Rows[i][4].ToString();
							newRow[5] = adData.Tables[0].Rows[i][5].ToString();
							newRow[6] = adData.Tables[0].Rows[i][6].ToString();

							zoneCampaignData.Tables[0].Rows.Add(newRow);
						}
					}
				}
			}


			return zoneCampaignData;
		}

		/// <summary>
		/// Inserts one impression per shown row, min(rows, adCount), with a yyyyMMdd date. It then
		/// counts impressions for the Cpd and Cpm campaigns to decide whether to complete them.
		/// </summary>
		private void SaveAdImpression(int adUnitId, int websiteOwnerId, int websiteId, int zoneId, DataSet campaignData, string clientIp){
			DataSet impressionData = null;

			string constraint = "";
			string sql;

			int count = campaignData.Tables[0].Rows.Count < adCount ? campaignData.Tables[0].Rows.Count : adCount;

			for(int i = 0; i < count; i++){
				CampaignType type = (CampaignType)int.Parse(campaignData.Tables[0].Rows[i][3].ToString());
				string userId = campaignData.Tables[0].Rows[i][1].ToString();
				string campaignId = campaignData.Tables[0].Rows[i][2].ToString();

				db.ExecuteNonQuery("INSERT INTO HL_AdImpression(WebsiteOwnerID, WebsiteID, ZoneID, CampaignOwnerID, CampaignID, AdUnitID, ClientIP, ImpressionDate) " +
					"VALUES(" + websiteOwnerId + "," + websiteId + "," + zoneId + "," + userId + "," + campaignId + "," + adUnitId + ",'" + clientIp + "','" + DateTime.Now.ToString("yyyyMMdd") + "');");				

				if(type == CampaignType.Cpd || type == CampaignType.Cpm){
					constraint += "(CampaignOwnerID = " + userId + " AND CampaignID = " + campaignId + ") OR ";
				}
			}

			if(constraint.Length > 0){
				// Removes the trailing " OR ", which is 4 characters.
				constraint = constraint.Substring(0, constraint.Length-4);
				// Sorted by owner and then campaign to match CompareImpressionData, which the
				// binary search relies on. Column 2 counts all rows and column 3 counts distinct
				// dates.
				sql = "SELECT CampaignOwnerID, CampaignID, COUNT(ImpressionDate), COUNT(DISTINCT ImpressionDate) FROM HL_AdImpression WHERE (" +
					constraint + ") GROUP BY CampaignOwnerID, CampaignID ORDER BY CampaignOwnerID ASC, CampaignID ASC;";

				impressionData = db.ExecuteDataSet(sql);
			}

			for(int i = 0; i < count; i++){
				CampaignType type = (CampaignType)int.Parse(campaignData.Tables[0].Rows[i][3].ToString());

				int userId = int.Parse(campaignData.Tables[0].Rows[i][1].ToString());
				int campaignId = int.Parse(campaignData.Tables[0].Rows[i][2].ToString());

				if(impressionData != null && impressionData.Tables.Count > 0 && impressionData.Tables[0].Rows.Count > 0){
					if(type == CampaignType.Cpd){
						// Cpd campaigns compare distinct days with Quantity using a strict
						// greater-than. With a Quantity of 30, the 31st distinct date completes
						// the campaign.
						int index = SearchImpressionData(userId, campaignId, impressionData, 0, impressionData.Tables[0].Rows.Count-1);

						if(index > -1){
							if(int.Parse(impressionData.Tables[0].Rows[index][3].ToString()) > int.Parse(campaignData.Tables[0].Rows[i][4].ToString())){
								// stop the campaign
								this.db.ExecuteNonQuery("UPDATE HL_Campaign SET Status = '" + (int)RecordStatus.Completed + "' WHERE UserID = "+ userId +" AND ID = "+ campaignId +";");
							}
						}
					} else if(type == CampaignType.Cpm){
						// Cpm campaigns compare the total impression count with Quantity using >=.
						// With a Quantity of 1000, the 1000th impression completes the campaign.
						int index = SearchImpressionData(userId, campaignId, impressionData, 0, impressionData.Tables[0].Rows.Count);

						if(index > -1){
							if(int.Parse(impressionData.Tables[0].Rows[index][2].ToString()) >= int.Parse(campaignData.Tables[0].Rows[i][4].ToString())){
								// stop the campaign
								this.db.ExecuteNonQuery("UPDATE HL_Campaign SET Status = '" + (int)RecordStatus.Completed + "' WHERE UserID = "+ userId +" AND ID = "+ campaignId +";");
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Recursive binary search over the inclusive range [low, high]. It returns the row index,
		/// or -1 once the range is empty.
		/// </summary>
		private int SearchImpressionData(int campaignOwnerId, int campaignId, DataSet impressionData, int low, int high){
			if(low > high) return -1;

			int mid = low + ((high-low) / 2);

			int result = CompareImpressionData(campaignOwnerId, campaignId, impressionData.Tables[0].Rows[mid]);
			if(result == 1){ // mid < campaignData
				return SearchImpressionData(campaignOwnerId, campaignId, impressionData, mid+1, high);
			} else if(result == -1) { // mid > campaignData
				return SearchImpressionData(campaignOwnerId, campaignId, impressionData, low, mid-1);
			} else return mid;
		}

		/// <summary>
		/// Parses the row's first two columns and compares by owner first, then by campaign. It
		/// returns -1 when the sought key sorts before the row, 1 after it, and 0 on a match.
		/// </summary>
		private int CompareImpressionData(int campaignOwnerId, int campaignId, DataRow dataRow){
			int[] fields = new int[2];

			for(int i = 0; i < fields.Length; i++){
				fields[i] = int.Parse(dataRow[i].ToString());
			}

			if(campaignOwnerId < fields[0]) return -1;
			if(campaignOwnerId > fields[0]) return 1;

			// compare index
			if(campaignId < fields[1]){
				return -1;
			} else if(campaignId > fields[1]){
				return 1;
			} else return 0;
		}

		/// <summary>
		/// Checks that the user and website statuses are both Active; the zone itself is not looked
		/// at. A missing row gives false, and revenueShare is set only when the check passes.
		/// </summary>
		private bool IsValidZone(int userId, int websiteId){
			bool output = false;

			string sql = "SELECT A.Status, B.Status, C.RevenueShare FROM HL_User AS A, HL_Website AS B, HL_UserExtraInfo AS C WHERE A.ID = " + userId + " AND B.UserID = A.ID AND B.ID = " + websiteId + " AND C.UserID = A.ID;";
			DataSet data = db.ExecuteDataSet(sql);

			if(data != null && data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0){
				if(int.Parse(data.Tables[0].Rows[0][0].ToString()) == (int)RecordStatus.Active && int.Parse(data.Tables[0].Rows[0][1].ToString()) == (int)RecordStatus.Active){
					output = true;
				}

				if(output) revenueShare = double.Parse(data.Tables[0].Rows[0][2].ToString());
			}
			if(data != null) data.Dispose();

			return output;
		}

		/// <summary>
		/// Sets the flag after releasing the database, so the finalizer and Dispose do not repeat
		/// the release.
		/// </summary>
		private void Disposing(){
			db.Dispose();
			disposed = true;
		}
	}
}
