/*
 * Holds the settings of one campaign location as plain get/set properties with no checks. They
 * record the user and campaign it belongs to and where ads may appear (category, website owner,
 * website, zone). They also hold the value and commission attached to it, plus a status with a
 * reason text.
 */
using System;

namespace Fenvetra.AdStation.AdvertisementManagement
{
	public class CampaignLocation
	{
		private int userId = 0;
		private int campaignId = 0;
		/// <summary>
		/// A new location starts with Network type and Active status, all IDs and amounts at zero
		/// and an empty reason.
		/// </summary>
		private CampaignLocationType locationType = CampaignLocationType.Network;
		private int categoryId = 0;
		private int websiteOwnerId = 0;
		private int websiteId = 0;
		private int zoneId = 0;
		private double locationValue = 0;
		private double locationCommission = 0;
		private CampaignStatus status = CampaignStatus.Active;
		private string reason = "";

		public CampaignLocation()
		{

		}

		public int UserID
		{
			get { return userId; }
			set { userId = value; }
		}

		public int CampaignID
		{
			get { return campaignId; }
			set { campaignId = value; }
		}

		public int CategoryID
		{
			get { return categoryId; }
			set { categoryId = value; }
		}

		public int WebsiteOwnerID
		{
			get { return websiteOwnerId; }
			set { websiteOwnerId = value; }
		}

		public int WebsiteID
		{
			get { return websiteId; }
			set { websiteId = value; }
		}

		public int ZoneID
		{
			get { return zoneId; }
			set { zoneId = value; }
		}

		public double Value
		{
			get { return locationValue; }
			set { locationValue = value; }
		}

		public double Commission
		{
			get { return locationCommission; }
			set { locationCommission = value; }
		}

		public CampaignLocationType Type
		{
			get { return locationType; }
			set { locationType = value; }
		}

		public CampaignStatus Status
		{
			get { return status; }
			set { status = value; }
		}

		public string Reason
		{
			get { return reason; }
			set { reason = value; }
		}
	}
}
