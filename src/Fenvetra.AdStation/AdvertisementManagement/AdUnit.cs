/*
 * Holds one ad unit: its name, source template id, template text, size and option fields. Setting
 * Template recounts the "#AD" markers in it, and NumberOfAds reports that count.
 */
using System;

namespace Fenvetra.AdStation.AdvertisementManagement
{
	/// <summary>
	/// Summary description for AdUnit.
	/// </summary>
	public class AdUnit
	{
		private int unitId = 0;
		private int templateId = 0;
		private string name = "";
		private string template = "";
		private int adCount = 0;
		private int width = 0;
		private int height = 0;
		private OptionField[] options = null;

		public AdUnit()
		{
		}

		public int ID
		{
			get
			{
				return unitId;
			}
			set
			{
				unitId = value;
			}
		}

		public int AdTemplateID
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

		public string Template
		{
			get
			{
				return template;
			}
			// Each "#AD" occurrence counts once, so "#AD1 #AD2" gives 2. Assigning null throws
			// from IndexOf.
			set
			{
				template = value;

				adCount = 0;
				int pos = template.IndexOf("#AD");

				while(pos > -1)
				{
					adCount++;
					pos = template.IndexOf("#AD", (pos+1));
				}
			}
		}

		/// <summary>
		/// A negative width or height is stored as 0.
		/// </summary>
		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = ((value>0)?value:0);
			}
		}

		public int Height
		{
			get
			{
				return height;
			}
			set
			{
				height = ((value>0)?value:0);
			}
		}

		public int NumberOfAds
		{
			get
			{
				return adCount;
			}
		}

		public OptionField[] OptionFields
		{
			get
			{
				return options;
			}
			set
			{
				options = value;
			}
		}
	}
}
