/*
 * Holds a category's integer ID and its name, starting at 0 and the empty string, with no checks
 * on set values.
 */
namespace Fenvetra.AdStation.WebsiteManagement
{
	public class Category
	{
		private int categoryId = 0;
		private string name = "";
			
		public Category()
		{
		}

		public int ID
		{
			get
			{
				return this.categoryId;
			}
			set
			{
				this.categoryId = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}
	}
}
