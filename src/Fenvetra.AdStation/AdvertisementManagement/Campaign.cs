/*
 * Holds one advertising campaign: owner, group, name, ad text, run dates, pricing type and bid,
 * quantity, ad format, status with its reason, and location and target lists. None of the setters
 * checks or changes the value it is given, so nothing here keeps EndDate after StartDate.
 */
using System;

namespace Fenvetra.AdStation.AdvertisementManagement
{
	/// <summary>
	/// Summary description for Campaign.
	/// </summary>
	public class Campaign
	{
		private int userId = 0;
		private int groupId = 0;
		private int campaignId = 0;
		private string name = "";
		private string advertisement = "";
		/// <summary>
		/// A new campaign starts now, ends one day later and is stamped with the creation time.
		/// Each initializer calls DateTime.Now separately, so the three times can differ slightly.
		/// </summary>
		private DateTime startDate = DateTime.Now;
		private DateTime endDate = DateTime.Now.AddDays(1);
		/// <summary>
		/// Defaults to cost-per-click. For this type, ClickServer deducts each click's value from
		/// the owner's AdCredit.
		/// </summary>
		private CampaignType campaignType = CampaignType.Cpc;
		private double maxBid = 0;
		private int quantity = 0;
		private int formatId = 0;
		private DateTime creationDate = DateTime.Now;
		/// <summary>
		/// New campaigns are Active until a status is set.
		/// </summary>
		private CampaignStatus status = CampaignStatus.Active;
		private string reason = "";
		/// <summary>
		/// Both arrays stay null until assigned, so callers must check for null before iterating.
		/// </summary>
		private CampaignLocation[] location = null;
		private CampaignTarget[] campaignTarget = null;

		public Campaign()
		{
		}

		public int UserID
		{
			get
			{
				return userId;
			}
			set
			{
				userId = value;
			}
		}

		public int ID
		{
			get
			{
				return campaignId;
			}
			set
			{
				campaignId = value;
			}
		}

		public int GroupID
		{
			get
			{
				return groupId;
			}
			set
			{
				groupId = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public string Advertisement
		{
			get
			{
				return advertisement;
			}
			set
			{
				advertisement = value;
			}
		}

		public DateTime StartDate
		{
			get
			{
				return startDate;
			}
			set
			{
				startDate = value;
			}
		}

		public DateTime EndDate
		{
			get
			{
				return endDate;
			}
			set
			{
				endDate = value;
			}
		}

		public CampaignType Type
		{
			get
			{
				return campaignType;
			}
			set
			{
				campaignType = value;
			}
		}

		public double MaximumBid
		{
			get
			{
				return maxBid;
			}
			set
			{
				maxBid = value;
			}
		}

		public int Quantity
		{
			get
			{
				return quantity;
			}
			set
			{
				quantity = value;
			}
		}

		public int AdFormatID
		{
			get
			{
				return formatId;
			}
			set
			{
				formatId = value;
			}
		}

		public DateTime CreationDate
		{
			get
			{
				return creationDate;
			}
			set
			{
				creationDate = value;
			}
		}

		public CampaignStatus Status
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
			}
		}

		public string Reason
		{
			get
			{
				return reason;
			}
			set
			{
				reason = value;
			}
		}

		public CampaignLocation[] Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
			}
		}

		public CampaignTarget[] Target
		{
			get
			{
				return campaignTarget;
			}
			set
			{
				campaignTarget = value;
			}
		}
	}
}
