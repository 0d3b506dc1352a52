using System;

namespace Fenvetra.AdStation.AdvertisementManagement
{
	/// <summary>
	/// Ad Data field class
	/// </summary>
	public class AdDataField
	{
		private string fieldName = "";
		private int length = 1;
		private bool linkField = false;

		/// <summary>
		/// Constructor
		/// </summary>
		public AdDataField()
		{
		}

		/// <summary>
		/// Type size
		/// </summary>
		public int Length
		{
			get
			{
				return length;
			}
			set
			{
				// Length never drops below 1; zero or negative values are stored as 1.
				length = ((value>0)?value:1);
			}
		}

		/// <summary>
		/// Ad data field name
		/// </summary>
		public string Name
		{
			get
			{
				return fieldName;
			}
			set
			{
				fieldName = value;
			}
		}

		/// <summary>
		/// True if the field is used to redirect ad clicking
		/// </summary>
		public bool IsLinkField
		{
			get
			{
				return linkField;
			}
			set
			{
				// Only a flag; nothing in this class acts on it.
				linkField = value;
			}
		}
	}
}
