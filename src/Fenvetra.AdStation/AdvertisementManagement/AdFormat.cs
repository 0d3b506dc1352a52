namespace Fenvetra.AdStation.AdvertisementManagement
{
	/// <summary>
	/// Ad formatting class
	/// </summary>
	public class AdFormat
	{
		private int id = 0;
		private string name = "";
		/// <summary>
		/// Fields stays null until assigned, not an empty array, so callers must check for null.
		/// </summary>
		private AdDataField[] fields = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public AdFormat()
		{
		}

		/// <summary>
		/// Ad format ID
		/// </summary>
		public int ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		/// <summary>
		/// Ad format name
		/// </summary>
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

		/// <summary>
		/// Ad fields that define this ad format
		/// </summary>
		public AdDataField[] Fields
		{
			get
			{
				return fields;
			}
			set
			{
				// The caller's array is kept as is, so later changes to it show here.
				fields = value;
			}
		}
	}
}
