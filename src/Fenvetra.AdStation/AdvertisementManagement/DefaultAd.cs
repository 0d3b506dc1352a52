/*
 * A plain data holder for a user's default ad, made of an ID, a name, its content and a
 * DefaultAdType. Its properties only get and set the backing fields, with no validation.
 */
namespace Fenvetra.AdStation.AdvertisementManagement
{
	public class DefaultAd
	{
		private int userId = 0;
		private int defaultAdId = 0;

		/// <summary>
		/// Name and Content start as empty strings rather than null, and Type starts as Url.
		/// </summary>
		private string name = "";
		private string content = "";
		private DefaultAdType defaultAdType = DefaultAdType.Url;
		
        public DefaultAd()
		{
		}

		// Properties
        public int UserID
		{
			get{ return userId; }
			set { userId = value; }
		}

        public int ID
		{
			get{ return defaultAdId; }
			set { defaultAdId = value; }
		}

		public string Name
		{
			get{ return name; }
			set { name = value; }
		}

		public string Content
		{
			get{ return content; }
			set { content = value; }
		}

		public DefaultAdType Type
		{
			get{ return defaultAdType; }
			set { defaultAdType = value; }
		}
	}
}
