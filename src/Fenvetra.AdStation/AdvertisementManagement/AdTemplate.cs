namespace Fenvetra.AdStation.AdvertisementManagement
{
	/// <summary>
	/// Ad Template
	/// </summary>
	public class AdTemplate
	{
		private int templateId = 0;
		private string name = "";
		private string template = "";
		/// <summary>
		/// Links the template to an AdFormat by ID; it stays 0 until set.
		/// </summary>
		private int formatId = 0;

		/// <summary>
		/// Constructor
		/// </summary>
		public AdTemplate()
		{
		}

		/// <summary>
		/// Template ID
		/// </summary>
		public int ID
		{
			get
			{
				return templateId;
			}
			set
			{
				templateId = value;
			}
		}

		/// <summary>
		/// Template name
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
		/// Actual template
		/// </summary>
		public string Template
		{
			get
			{
				return template;
			}
			set
			{
				// Stored as given; unlike AdUnit.Template, nothing is counted here.
				template = value;
			}
		}

		/// <summary>
		/// Ad format ID
		/// </summary>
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
	}
}
