/*
 * Holds a named group of campaigns owned by one user, with a status that defaults to Active.
 */
namespace Fenvetra.AdStation.AdvertisementManagement
{
	/// <summary>
	/// Summary description for CampaignGroup.
	/// </summary>
	public class CampaignGroup
	{
		private int userId = 0;
		/// <summary>
		/// With no initializer, this starts at 0 like the other ids.
		/// </summary>
		private int groupId;
		private string name = "";
		private CampaignGroupStatus status = CampaignGroupStatus.Active;

		public CampaignGroup()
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

		public CampaignGroupStatus Status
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
	}
}
