/*
 * Checks forms sign-in through UserManager. SignIn writes a ticket cookie that names the user ID
 * and carries the role as user data, sets the current principal and redirects, and SignOut clears
 * the identity and expires the cookie. ValidateUser refuses a wrong password or a suspended
 * account, and with true as its last argument it issues a cookie lasting beyond a year.
 */
using System;
using System.Web;
using System.Web.Security;
using Fenvetra.AdStation.UserManagement;
using Xunit;

namespace Fenvetra.AdStation.Tests
{
	public class SignInTests
	{
		[Fact]
		public void UserSignsInWithTicketAndRoleAndSignsOut()
		{
			Site.Run(() =>
			{
				User user = UserManagerTests.AddUser(UserType.Advertiser, 0);
				new UserManager().SignIn(user.UserName, "secret", false, "/Campaigns.aspx");

				HttpResponse response = HttpContext.Current.Response;
				HttpCookie cookie = response.Cookies[FormsAuthentication.FormsCookieName];
				FormsAuthenticationTicket ticket = FormsAuthentication.Decrypt(cookie.Value);
				Assert.Equal(user.ID.ToString(), ticket.Name);
				Assert.Equal("Advertiser", ticket.UserData);
				Assert.True(HttpContext.Current.User.IsInRole("Advertiser"));
				Assert.Equal("/Campaigns.aspx", response.RedirectLocation);

				new UserManager().SignOut();
				Assert.Equal("", HttpContext.Current.User.Identity.Name);
				// An expiry in the past tells the browser to drop the cookie.
				Assert.True(response.Cookies[FormsAuthentication.FormsCookieName].Expires < DateTime.Now);
			});
		}

		[Fact]
		public void WrongPasswordOrInactiveUserIsRefused()
		{
			Site.Run(() =>
			{
				UserManager manager = new UserManager();
				User user = UserManagerTests.AddUser(UserType.Publisher, 0);
				Assert.StartsWith("Invalid user name or password.", Assert.Throws<Exception>(() => manager.ValidateUser(user.UserName, "wrong", false)).Message);

				manager.ValidateUser(user.UserName, "secret", true);
				Assert.True(HttpContext.Current.Response.Cookies[FormsAuthentication.FormsCookieName].Expires > DateTime.Now.AddYears(1));

				manager.SetStatus(user.ID, UserStatus.Suspended);
				// The same correct password is now refused, so the account status is checked too.
				Assert.Throws<Exception>(() => manager.ValidateUser(user.UserName, "secret", false));
			});
		}
	}
}
