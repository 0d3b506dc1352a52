/*
 * Holds a named option field whose length never drops below one: setting zero or a negative value
 * stores 1.
 */
namespace Fenvetra.AdStation.AdvertisementManagement
{
	public class OptionField
	{
		private string fieldName = "";
		private int length = 1;

		public OptionField()
		{
		}
	
		public int Length
		{
			get
			{
				return this.length;
			}
			set
			{
				this.length = value > 0 ? value : 1;
			}
		}

		public string Name
		{
			get
			{
				return this.fieldName;
			}
			set
			{
				this.fieldName = value;
			}
		}
	}
}
