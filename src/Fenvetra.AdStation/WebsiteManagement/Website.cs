/*
 * Holds one website's fields in memory, keyed by the owner's UserID and an ID numbered per owner,
 * and does no database work itself. WebsiteManager fills it from HL_Website and writes it back.
 */
namespace Fenvetra.AdStation.WebsiteManagement
{
	/// <summary>
	/// Summary description for Website.
	/// </summary>
	public class Website
	{
		/// <summary>
		/// These are the lowest accepted IDs, and the manager methods reject smaller values before
		/// querying.
		/// </summary>
		internal const int MIN_USER_ID = 1;
		internal const int MIN_WEBSITE_ID = 1;

		private int userId = 0;
		private int websiteId = 0;
		/// <summary>
		/// String fields start empty rather than null, so a new Website can be saved without
		/// setting Description, Url or Reason first.
		/// </summary>
		private string name = "";
		private string description = "";
		private string url = "";
		private WebsiteStatus status = WebsiteStatus.Active;
		private string reason = "";

		public int UserID
		{
			get { return this.userId; }
			set { this.userId = value; }
		}

		public int ID
		{
			get { return this.websiteId; }
			set { this.websiteId = value; }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public string Description
		{
			get { return this.description; }
			set { this.description = value; }
		}

		public string Url
		{
			get { return this.url; }
			set { this.url = value; }
		}

		public WebsiteStatus Status
		{
			get { return this.status; }
			set { this.status = value; }
		}

		public string Reason
		{
			get { return this.reason; }
			set { this.reason = value; }
		}
	}
}
