/*
 * Manages user accounts across HL_User, HL_UserRole, HL_UserProfile and HL_UserExtraInfo, plus
 * HL_PublisherOption for publishers, and signs users in and out with forms authentication. AddUser
 * writes the HL_User row first, reads the new ID back by user name and then writes the dependent
 * rows; the GetUser overloads join the four tables, so they find only users that have a row in
 * each. Passwords pass through HashPassword when written and VerifyPassword in ValidateUser, which
 * then issues an encrypted ticket cookie carrying the role name and sets the request's principal.
 * Deletion and the bulk status methods change the Status column instead of removing rows.
 */
using System;
using System.Web;
using System.Data;
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Web.Security;
using Fenvetra.Data;

namespace Fenvetra.AdStation.UserManagement
{
	public sealed class UserManager
	{
		public UserManager()
		{
		}

		public void AddUser(User user)
		{
			if(user == null)
				throw new ArgumentNullException();
			
			if(user.UserName == null || user.UserName.Length == 0)
				throw new Exception("Invalid user name.");

			if(user.Password == null || user.Password.Length == 0)
				throw new Exception("Invalid password.");

			Database dbObj = new Database();
			string sqlStr  = "SELECT COUNT(UserName) FROM HL_User WHERE UserName = '" + user.UserName.Replace("'", "''") + "';";

			// The count is compared as text, so any result other than "0" rejects the name before
			// anything is written.
			if(dbObj.ExecuteScalar(sqlStr).ToString() != "0")
			{
				dbObj.Dispose();
				throw new Exception("User name already exist.");
			}
			
			// Only the name, hashed password and status go into HL_User; the ID is not supplied
			// here and is read back in the next step.
			sqlStr  = "INSERT INTO HL_User(UserName,UserPassword,Status) VALUES('" + user.UserName.Replace("'", "''") + "','" + HashPassword(user.Password) + "','" + (int)user.Status + "');";
			dbObj.ExecuteNonQuery(sqlStr);

			// Finding the new row by name depends on the duplicate check above having refused an
			// existing name.
			sqlStr  = "SELECT ID FROM HL_User WHERE UserName = '" + user.UserName.Replace("'", "''") + "';";
			user.ID = (int)dbObj.ExecuteScalar(sqlStr);
						
			// The user type's integer value is stored directly as the RoleID, so the enum values
			// must match HL_Role IDs for ValidateUser's join to find a role name.
			sqlStr  = "INSERT INTO HL_UserRole(UserID,RoleID) VALUES(" + user.ID + "," + (int)user.Type + ");";
			dbObj.ExecuteNonQuery(sqlStr);

			sqlStr  = "INSERT INTO HL_UserProfile(UserID,FullName,CompanyName,Address,City,State,ZipCode,Country,Email) ";
			sqlStr += "VALUES(" + user.ID + ",'" + user.FullName.Replace("'", "''") + "','" + user.CompanyName.Replace("'", "''") + "','" + user.Address.Replace("'", "''") + "','" + user.City.Replace("'", "''") + "','" + user.State.Replace("'", "''") + "','" + user.ZipCode.Replace("'", "''") + "','" + user.Country.Replace("'", "''") + "','" + user.Email.Replace("'", "''") + "');";
			dbObj.ExecuteNonQuery(sqlStr);

			// Each type gets one HL_UserExtraInfo row: advertisers keep only their credit,
			// publishers only their tax ID and revenue share, and other types get zeros and an
			// empty tax ID.
			if(user.Type == UserType.Advertiser)
			{
				// InvariantCulture keeps '.' as the decimal separator, e.g. a credit of 12.5 is
				// written as 12.5 and not as 12,5, which would add a column to the VALUES list.
				sqlStr = "INSERT INTO HL_UserExtraInfo(UserID,TaxID,RevenueShare,AdCredit) VALUES(" + user.ID + ",'" + "" + "'," + 0 + "," + user.AdvertisingCredit.ToString(CultureInfo.InvariantCulture) + ");";
			}
			else if(user.Type == UserType.Publisher)
			{
				sqlStr = "INSERT INTO HL_UserExtraInfo(UserID,TaxID,RevenueShare,AdCredit) VALUES(" + user.ID + ",'" + user.TaxID.Replace("'", "''") + "'," + user.RevenueShare.ToString(CultureInfo.InvariantCulture) + "," + 0 + ");";
			}
			else
			{
				sqlStr = "INSERT INTO HL_UserExtraInfo(UserID,TaxID,RevenueShare,AdCredit) VALUES(" + user.ID + ",'" + "" + "'," + 0 + "," + 0 + ");";
			}
			dbObj.ExecuteNonQuery(sqlStr);

			// Add Publisher options.
			if(user.Type == UserType.Publisher)
			{
				// New publishers start with ApproveCampaign off and both ad display options on.
				sqlStr  = "INSERT INTO HL_PublisherOption(UserID,ApproveCampaign,ShowNetworkad,ShowCategoryAd) VALUES(" + user.ID + ",'0','1','1');";
				dbObj.ExecuteNonQuery(sqlStr);
			}

			dbObj.Dispose();
		}

		public bool UserExists(string userName)
		{
            if(userName == null)
				throw new ArgumentNullException();

			if(userName.Length == 0)
				throw new Exception("Invalid user name.");

			Database dbObj = new Database();
			string sqlStr  = "SELECT COUNT(UserName) FROM HL_User WHERE UserName = '" + userName.Replace("'", "''") + "';";
			// The count is compared as text, as in AddUser, so any value other than "0" means the
			// name is taken.
			bool exists    = dbObj.ExecuteScalar(sqlStr).ToString() != "0";
			dbObj.Dispose();

			return exists;
		}

		public void DeleteUser(int userId)
		{
			if(userId < 1)
				throw new Exception("Invalid user ID.");

			string sqlStr = null;
			Database dbObj = new Database();

			// The user's rows stay in every table; only the status changes, and ValidateUser then
			// refuses the account because it matches Active users only.
			sqlStr  = "UPDATE HL_User SET Status = " + (int)UserStatus.Deleted + " WHERE ID = " + userId + ";";
            
			dbObj.ExecuteNonQuery(sqlStr);
            
			dbObj.Dispose();
		}

		public void UpdateUser(User user)
		{
			if(user == null)
				throw new ArgumentNullException();
			
			if(user.ID < 1)
				throw new Exception("Invalid user ID.");

			if(user.UserName == null || user.UserName.Length == 0)
				throw new Exception("Invalid user name.");

			if(user.Password == null || user.Password.Length == 0)
				throw new Exception("Invalid password.");

			Database dbObj = new Database();
			// The check leaves out this user's own row, so keeping the current name passes while
			// taking another user's name throws.
			string sqlStr  = "SELECT COUNT(UserName) FROM HL_User WHERE ID <> " + user.ID + " AND UserName = '" + user.UserName.Replace("'", "''") + "';";

			if(dbObj.ExecuteScalar(sqlStr).ToString() != "0")
			{
				dbObj.Dispose();
				throw new Exception("User name already exist.");
			}

			// The password is rehashed only when it differs from the stored value: passing back
			// the stored "salt:hash" string read by GetUser leaves it as it is, while a new plain
			// password gets a fresh salt and hash.
			sqlStr  = "UPDATE HL_User SET UserName='" + user.UserName.Replace("'", "''") + "',UserPassword=CASE WHEN UserPassword='" + user.Password.Replace("'", "''") + "' THEN UserPassword ELSE '" + HashPassword(user.Password) + "' END WHERE ID=" + user.ID + ";";
			dbObj.ExecuteNonQuery(sqlStr);

			sqlStr  = "UPDATE HL_UserRole SET RoleID=" + (int)user.Type + " WHERE UserID=" + user.ID + ";";
			dbObj.ExecuteNonQuery(sqlStr);

			sqlStr  = "UPDATE HL_UserProfile SET FullName='" + user.FullName.Replace("'", "''") + "',CompanyName='" + user.CompanyName.Replace("'", "''") + "',Address='" + user.Address.Replace("'", "''") + "',City='" + user.City.Replace("'", "''") + "',State='" + user.State.Replace("'", "''") + "',ZipCode='" + user.ZipCode.Replace("'", "''") + "',Country='" + user.Country.Replace("'", "''") + "',Email='" + user.Email.Replace("'", "''") + "' ";
			sqlStr += " WHERE UserID=" + user.ID + ";";
			dbObj.ExecuteNonQuery(sqlStr);

			// Only the columns AddUser filled for the type are updated, so a publisher's AdCredit
			// and an advertiser's TaxID and RevenueShare keep their stored values.
			if(user.Type == UserType.Publisher)
			{
				sqlStr  = "UPDATE HL_UserExtraInfo SET TaxID='" + user.TaxID.Replace("'", "''") + "', RevenueShare=" + user.RevenueShare.ToString(CultureInfo.InvariantCulture) + " WHERE UserID=" + user.ID + ";";
			}
			else if(user.Type == UserType.Advertiser)
			{
				sqlStr = "UPDATE HL_UserExtraInfo SET AdCredit=" + user.AdvertisingCredit.ToString(CultureInfo.InvariantCulture) + " WHERE UserID=" + user.ID + ";";
			}
			
			dbObj.ExecuteNonQuery(sqlStr);
			dbObj.Dispose();
		}

		public User GetUser(int userId)
		{
			if(userId < 1)
				throw new Exception("Invalid user ID.");

			User userObj  = null;
			// The column order of this SELECT fixes the indexes read below, and the implicit joins
			// need a matching row in each of the four tables.
			string sqlStr = "SELECT A.UserName, A.UserPassword, A.Status, B.RoleID, C.FullName, C.CompanyName, C.Address, C.City, C.State, C.ZipCode, C.Country, C.Email, D.TaxID, D.RevenueShare, D.AdCredit FROM HL_User AS A, HL_UserRole AS B, HL_UserProfile AS C, HL_UserExtraInfo AS D WHERE A.ID = " + userId + " AND B.UserID = A.ID AND C.UserID = A.ID AND D.UserID = A.ID;";
			Database dbObj = new Database();
			DataSet dataSet = dbObj.ExecuteDataSet(sqlStr);

			// With no matching row the method returns null.
			if(dataSet != null && dataSet.Tables != null && dataSet.Tables[0].Rows.Count > 0)
			{
				userObj			    = new User();
				userObj.ID			= userId;
				userObj.UserName	= dataSet.Tables[0].Rows[0][0].ToString();
				userObj.Password	= dataSet.Tables[0].Rows[0][1].ToString();
				userObj.Status		= (UserStatus)int.Parse(dataSet.Tables[0].Rows[0][2].ToString());
				// RoleID is unboxed straight to the enum, which needs the column to hold an int,
				// while Status is parsed from its text form.
				userObj.Type		= (UserType)dataSet.Tables[0].Rows[0][3];
				userObj.FullName	= dataSet.Tables[0].Rows[0][4].ToString();
				userObj.CompanyName = dataSet.Tables[0].Rows[0][5].ToString();
				userObj.Address		= dataSet.Tables[0].Rows[0][6].ToString();
				userObj.City		= dataSet.Tables[0].Rows[0][7].ToString();
				userObj.State		= dataSet.Tables[0].Rows[0][8].ToString();
				userObj.ZipCode		= dataSet.Tables[0].Rows[0][9].ToString();
				userObj.Country		= dataSet.Tables[0].Rows[0][10].ToString();
				userObj.Email		= dataSet.Tables[0].Rows[0][11].ToString();
				userObj.TaxID	    = dataSet.Tables[0].Rows[0][12].ToString();
				userObj.RevenueShare= double.Parse(dataSet.Tables[0].Rows[0][13].ToString());
				userObj.AdvertisingCredit = double.Parse(dataSet.Tables[0].Rows[0][14].ToString());
			}

			dbObj.Dispose();

			return userObj;
		}
		
		public User GetUser(string userName)
		{
			if(userName.Length == 0)
				throw new Exception("Invalid user name.");

			User userObj = null;
			// Same query as the ID overload with A.ID added first, so every later column sits one
			// index higher.
			string sqlStr = "SELECT A.ID, A.UserName, A.UserPassword, A.Status, B.RoleID, C.FullName, C.CompanyName, C.Address, C.City, C.State, C.ZipCode, C.Country, C.Email, D.TaxID, D.RevenueShare, D.AdCredit FROM HL_User AS A, HL_UserRole AS B, HL_UserProfile AS C, HL_UserExtraInfo AS D WHERE A.UserName = '" + userName.Replace("'", "''") + "' AND B.UserID = A.ID AND C.UserID = A.ID AND D.UserID = A.ID;";
			Database dbObj = new Database();
			DataSet dataSet = dbObj.ExecuteDataSet(sqlStr);

			if(dataSet != null && dataSet.Tables != null && dataSet.Tables[0].Rows.Count > 0)
			{
				userObj				= new User();
				userObj.ID			= (int)dataSet.Tables[0].Rows[0][0];
				userObj.UserName	= dataSet.Tables[0].Rows[0][1].ToString();
				userObj.Password	= dataSet.Tables[0].Rows[0][2].ToString();
				userObj.Status		= (UserStatus)int.Parse(dataSet.Tables[0].Rows[0][3].ToString());
				userObj.Type		= (UserType)dataSet.Tables[0].Rows[0][4];
				userObj.FullName	= dataSet.Tables[0].Rows[0][5].ToString();
				userObj.CompanyName = dataSet.Tables[0].Rows[0][6].ToString();
				userObj.Address		= dataSet.Tables[0].Rows[0][7].ToString();
				userObj.City		= dataSet.Tables[0].Rows[0][8].ToString();
				userObj.State		= dataSet.Tables[0].Rows[0][9].ToString();
				userObj.ZipCode		= dataSet.Tables[0].Rows[0][10].ToString();
				userObj.Country		= dataSet.Tables[0].Rows[0][11].ToString();
				userObj.Email		= dataSet.Tables[0].Rows[0][12].ToString();
				userObj.TaxID	    = dataSet.Tables[0].Rows[0][13].ToString();
				userObj.RevenueShare= double.Parse(dataSet.Tables[0].Rows[0][14].ToString());
				userObj.AdvertisingCredit = double.Parse(dataSet.Tables[0].Rows[0][15].ToString());
			}

			dbObj.Dispose();

			return userObj;
		}

		public void SignIn(string userName, string password, bool isPersistent)
		{
			if(userName == null || password == null)
				throw new ArgumentNullException();

			// ValidateUser throws on a bad name or password, so the redirect runs only after the
			// cookie and principal are set; GetRedirectUrl gives the forms-authentication return
			// URL or the default page.
			ValidateUser(userName, password, isPersistent);
			HttpContext.Current.Response.Redirect(FormsAuthentication.GetRedirectUrl(userName, isPersistent));
		}

		public void SignIn(string userName, string password, bool isPersistent, string redirectUrl)
		{
			if(userName == null || password == null)
				throw new ArgumentNullException();

			ValidateUser(userName, password, isPersistent);

			// With a null or empty redirect URL the method returns with the user signed in and the
			// response not redirected.
			if(redirectUrl != null && redirectUrl.Length > 0)
			{
				HttpContext.Current.Response.Redirect(redirectUrl);
			}			
		}

		public void SignOut()
		{
			// Empty authentication ticket. 
			HttpContext.Current.User = new GenericPrincipal(new GenericIdentity(""), null);

			// Expire the authentication cookie.
			HttpCookie cookie = new HttpCookie(FormsAuthentication.FormsCookieName, "");
			// An expiry two days in the past makes the browser drop the cookie, and the empty
			// value replaces the ticket in the meantime.
			cookie.Expires    = DateTime.Now.AddDays(-2);
			HttpContext.Current.Response.Cookies.Add(cookie);
		}

		public void ValidateUser(string userName, string password, bool isPersistent)
		{
			Database dbObj  = new Database();
			// Only Active users match, and the join through HL_UserRole to HL_Role yields the role
			// name stored in the ticket.
			string sqlStr   = "SELECT A.ID, A.UserName, A.UserPassword, C.RoleName FROM HL_User AS A, HL_UserRole AS B, HL_Role AS C WHERE A.UserName = '" + userName.Replace("'", "''") + "' AND A.Status = '" + (int)UserStatus.Active + "' AND B.UserID = A.ID AND C.ID = B.RoleID;";
			DataSet dataSet = dbObj.ExecuteDataSet(sqlStr);

			// An unknown name and a wrong password raise the same exception; the row check comes
			// first so the password column is read only when a row exists.
			if(dataSet.Tables[0].Rows.Count == 0 || !VerifyPassword(password, dataSet.Tables[0].Rows[0][2].ToString()))
			{
				dbObj.Dispose();
				throw new Exception("Invalid user name or password." + dataSet.Tables[0].Rows.Count);
			}

			// The ticket's name is the user ID as text, not the user name; it expires 30 minutes
			// after issue and carries the role name as its user data.
			string userId = dataSet.Tables[0].Rows[0][0].ToString();
			string roleName = dataSet.Tables[0].Rows[0][3].ToString();

			// Generate authentication ticket.
			FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1, userId, DateTime.Now, DateTime.Now.AddMinutes(30), isPersistent, roleName, FormsAuthentication.FormsCookiePath);

			// Encrypt authentication ticket.
			HttpCookie cookie = new HttpCookie(FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(ticket));

			// Set cookie persistence.
			if(isPersistent) cookie.Expires = DateTime.Now.AddYears(50);

			// User data in cookie.
			HttpContext.Current.Response.Cookies.Add(cookie);

			// Create principal object.
			FormsIdentity userIdentity = new FormsIdentity(ticket);
			// The user data holds one role name, so splitting on commas normally gives a
			// one-element role array.
			string[] userRoles = ticket.UserData.Split(',');
			HttpContext.Current.User = new GenericPrincipal(userIdentity, userRoles);

			dbObj.Dispose();
		}

		public void SetStatus(int userId, UserStatus status)
		{
			Database dbObj = new Database();
			// The ID and status are written without any checks; an unknown ID changes no row.
			dbObj.ExecuteNonQuery("UPDATE HL_User SET Status = '" + (int)status + "' WHERE ID = " + userId + ";");
			dbObj.Dispose();
		}
		
		public void DeleteUsers(int[] userIdList)
		{
			if(userIdList == null)
				throw new ArgumentNullException();
			
			if(userIdList.Length == 0)
				return;
	
			// Builds an OR list, e.g. {3, 7} gives "ID=3 OR ID=7"; the status condition below
			// skips users already Deleted.
			string sqlWhere = "ID=";
			
			for(int i = 0; i < userIdList.Length; i++)
			{
				sqlWhere += userIdList[i];

				if(i != userIdList.Length - 1)
					sqlWhere += " OR ID=";
			}

			Database dbObj = new Database();
			dbObj.ExecuteNonQuery("UPDATE HL_User SET Status = " + (int)UserStatus.Deleted + " WHERE (" + sqlWhere + ") AND Status <> '" + (int)UserStatus.Deleted + "';");
			dbObj.Dispose();
		}
		
		public void ActivateUsers(int[] userIdList)
		{
			if(userIdList == null)
				throw new ArgumentNullException();
			
			if(userIdList.Length == 0)
				return;

			// Same OR list as DeleteUsers; users already Active are left untouched.
			string sqlWhere = "ID=";
			
			for(int i = 0; i < userIdList.Length; i++)
			{
				sqlWhere += userIdList[i];

				if(i != userIdList.Length - 1)
					sqlWhere += " OR ID=";
			}

			Database dbObj = new Database();

			dbObj.ExecuteNonQuery("UPDATE HL_User SET Status = " + (int)UserStatus.Active + " WHERE (" + sqlWhere + ") AND Status <> '" + (int)UserStatus.Active + "';");
			dbObj.Dispose();
		}
		
		public void SuspendUsers(int[] userIdList)
		{
			if(userIdList == null)
				throw new ArgumentNullException();
			
			if(userIdList.Length == 0)
				return;
			
			string sqlStr = "ID=";
			
			for(int i = 0; i < userIdList.Length; i++)
			{
				sqlStr += userIdList[i];

				if(i != userIdList.Length - 1)
					sqlStr += " OR ID=";
			}

			Database dbObj = new Database();
			// Only Active users are suspended; users in any other status keep it.
			dbObj.ExecuteNonQuery("UPDATE HL_User SET Status = " + (int)UserStatus.Suspended + " WHERE (" + sqlStr + ") AND Status = '" + (int)UserStatus.Active + "';");
			dbObj.Dispose();
		}

		// A password is stored as its salted PBKDF2 hash: "salt:hash", both in Base64.
		private static string HashPassword(string password)
		{
			// A new random salt on each call makes the same password hash differently each time,
			// which is why VerifyPassword recomputes with the stored salt instead of rehashing and
			// comparing.
			byte[] salt = new byte[16];
			new RNGCryptoServiceProvider().GetBytes(salt);
			return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(new Rfc2898DeriveBytes(password, salt, 10000, HashAlgorithmName.SHA256).GetBytes(32));
		}

		private static bool VerifyPassword(string password, string storedPassword)
		{
			// Base64 never contains ':', so a value made by HashPassword splits into exactly two
			// parts; any other shape fails verification.
			string[] parts = storedPassword.Split(':');
			if(parts.Length != 2)
				return false;

			// The salt, iteration count, algorithm and output length must match HashPassword for
			// the two Base64 strings to compare equal.
			byte[] hash = new Rfc2898DeriveBytes(password, Convert.FromBase64String(parts[0]), 10000, HashAlgorithmName.SHA256).GetBytes(32);
			return Convert.ToBase64String(hash) == parts[1];
		}
	}
}
