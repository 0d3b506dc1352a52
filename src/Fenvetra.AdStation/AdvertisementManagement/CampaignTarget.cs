/*
 * A plain data holder that links a campaign, identified by its owner's UserID and its CampaignID,
 * to one targeting entry given by a type and an ID. CampaignManager writes and reads these objects
 * as rows of HL_CampaignTarget.
 */
namespace Fenvetra.AdStation.AdvertisementManagement
{
	public class CampaignTarget
	{
		private int userId = 0;
		private int campaignId = 0;		
		/// <summary>
		/// Starts at the enum value 0 until Type is set.
		/// </summary>
		private CampaignTargetType targetType = 0;
		private int targetId = 0;		

        public CampaignTarget()
		{
		}

		// Properties
        public int UserID
		{
			get{ return userId; }
			set{ userId = value; }
		}

        public int CampaignID
		{
			get{ return campaignId; }
            set { campaignId = value; }
		}

		public CampaignTargetType Type
		{
			get{ return targetType; }
            set { targetType = value; }
		}

		public int TargetID
		{
			get{ return targetId; }
            set { targetId = value; }
		}
	}
}
