using System;

namespace Fenvetra.AdStation.UserManagement
{
	/// <summary>
	/// Holds one user's data. Every setter stores its value unchanged, so null strings or negative
	/// amounts are kept exactly as given. A new instance has empty strings, zero amounts, Active
	/// status and Publisher type.
	/// </summary>
	public class User
	{
		/// <summary>
		/// The user ID.
		/// </summary>
		private int userId = 0;
		
		/// <summary>
		/// The user name.
		/// </summary>
		private string userName = "";
		
		/// <summary>
		/// The password.
		/// </summary>
		private string password = "";

		/// <summary>
		/// The full name.
		/// </summary>
		private string fullName = "";

		/// <summary>
		/// The company name.
		/// </summary>
		private string companyName = "";

		/// <summary>
		/// The address.
		/// </summary>
		private string address = "";
		
		/// <summary>
		/// The city.
		/// </summary>
		private string city = "";

		/// <summary>
		/// The state.
		/// </summary>
		private string state = "";

		/// <summary>
		/// The zip code.
		/// </summary>
		private string zipCode = "";

		/// <summary>
		/// The country.
		/// </summary>
		private string country = "";

		/// <summary>
		/// The email.
		/// </summary>
		private string email = "";

		/// <summary>
		/// The tax ID.
		/// </summary>
		private string taxId = "";

		/// <summary>
		/// The credit.
		/// </summary>
		private double credit = 0;

		/// <summary>
		/// The revenue share.
		/// </summary>
		private double revenueShare = 0;

		/// <summary>
		/// The user status.
		/// </summary>
		private UserStatus status = UserStatus.Active;

		/// <summary>
		/// The user type.
		/// </summary>
		private UserType userType = UserType.Publisher;
		
		public User()
		{
		}

		/// <summary>
		/// ID starts at 0, and DefaultAdManager rejects user IDs below 1, so it must be set before
		/// a user's ads can be handled.
		/// </summary>
		public int ID
		{
			get
			{
				return this.userId;
			}
			set
			{
				this.userId = value;
			}
		}

		public string UserName
		{
			get
			{
				return this.userName;
			}
			set
			{
				this.userName = value;
			}
		}

		public string Password
		{
			get
			{
				return this.password;
			}
			set
			{
				this.password = value;
			}
		}

		public string FullName
		{
			get
			{
				return this.fullName;
			}
			set
			{
				this.fullName = value;
			}
		}

		public string CompanyName
		{
			get
			{
				return this.companyName;
			}
			set
			{
				this.companyName = value;
			}
		}
		
		public string Address
		{
			get
			{
				return this.address;
			}
			set
			{
				this.address = value;
			}
		}
		
		public string City
		{
			get
			{
				return this.city;
			}
			set
			{
				this.city = value;
			}
		}
		
		public string State
		{
			get
			{
				return this.state;
			}
			set
			{
				this.state = value;
			}
		}
		
		public string ZipCode
		{
			get
			{
				return this.zipCode;
			}
			set
			{
				this.zipCode = value;
			}
		}
		
		public string Country
		{
			get
			{
				return this.country;
			}
			set
			{
				this.country = value;
			}
		}
		
		public string Email
		{
			get
			{
				return this.email;
			}
			set
			{
				this.email = value;
			}
		}
		
		public UserType Type
		{
			get
			{
				return this.userType;
			}
			set
			{
				this.userType = value;
			}
		}
		
		public UserStatus Status
		{
			get
			{
				return this.status;
			}
			set
			{
				this.status = value;
			}
		}

		public string TaxID
		{
			get
			{
				return this.taxId;
			}
			set
			{
				this.taxId = value;
			}
		}

		/// <summary>
		/// This property reads and writes the credit field directly, with no conversion or limit.
		/// </summary>
		public double AdvertisingCredit
		{
			get
			{
				return this.credit;
			}
			set
			{
				this.credit = value;
			}
		}

		public double RevenueShare
		{
			get
			{
				return this.revenueShare;
			}
			set
			{
				this.revenueShare = value;
			}
		}
	}
}
