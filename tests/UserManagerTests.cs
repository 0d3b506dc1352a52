/*
 * Exercises UserManager against the database: adding, reading by name or ID, updating, changing
 * the password, setting status singly and in batches, per-type extra fields, and refusing
 * duplicate or empty names. AddUser is the shared helper that the other test classes also call for
 * a fresh account with the password "secret".
 */
using System;
using Fenvetra.AdStation.UserManagement;
using Xunit;

namespace Fenvetra.AdStation.Tests
{
	public class UserManagerTests
	{
		/// <summary>
		/// Sets the advertiser credit and the publisher tax and revenue fields whatever the type,
		/// so tests can see which ones the manager keeps; the unique name avoids clashing with rows
		/// left by earlier runs.
		/// </summary>
		public static User AddUser(UserType type, double credit)
		{
			User user = new User();
			user.UserName = Site.Unique("user");
			user.Password = "secret";
			user.FullName = "Ann O'Neil";
			user.Email = "ann@example.org";
			user.Type = type;
			user.TaxID = "TX-1";
			user.RevenueShare = 0.6;
			user.AdvertisingCredit = credit;
			new UserManager().AddUser(user);
			return user;
		}

		[Fact]
		public void UserAccountIsAddedReadUpdatedAndDeleted()
		{
			Site.Run(() =>
			{
				// Under de-DE, 0.6 prints as "0,6", so reading back 0.6 and later 0.7 shows the
				// revenue share survives storage under this culture.
				Site.UseDecimalComma();
				UserManager manager = new UserManager();
				User user = AddUser(UserType.Publisher, 0);

				Assert.True(user.ID > 0);
				// The stored password must not contain the plain text.
				Assert.DoesNotContain("secret", AdServingTests.Query("SELECT UserPassword FROM HL_User WHERE ID = " + user.ID + ";"));
				Assert.True(manager.UserExists(user.UserName));
				User read = manager.GetUser(user.UserName);
				Assert.Equal(user.ID, read.ID);
				Assert.Equal("Ann O'Neil", read.FullName);
				Assert.Equal(UserType.Publisher, read.Type);
				Assert.Equal("TX-1", read.TaxID);
				Assert.Equal(0.6, read.RevenueShare);

				read.City = "Lyon";
				read.RevenueShare = 0.7;
				manager.UpdateUser(read);
				User updated = manager.GetUser(user.ID);
				Assert.Equal("Lyon", updated.City);
				Assert.Equal(0.7, updated.RevenueShare);
				// The old password works before the update and the new one works after it.
				manager.ValidateUser(user.UserName, "secret", false);
				updated.Password = "changed";
				manager.UpdateUser(updated);
				manager.ValidateUser(user.UserName, "changed", false);

				manager.SetStatus(user.ID, UserStatus.Suspended);
				Assert.Equal(UserStatus.Suspended, manager.GetUser(user.ID).Status);
				manager.DeleteUser(user.ID);
				// Deleting only marks the status, since the user is still read back.
				Assert.Equal(UserStatus.Deleted, manager.GetUser(user.ID).Status);
			});
		}

		[Fact]
		public void ExtraInfoDependsOnTheUserType()
		{
			Site.Run(() =>
			{
				UserManager manager = new UserManager();
				User advertiser = manager.GetUser(AddUser(UserType.Advertiser, 25).ID);
				// The advertiser keeps its credit while the publisher fields come back empty and
				// zero; a publisher's credit comes back as 0 even though 25 was passed.
				Assert.Equal(25, advertiser.AdvertisingCredit);
				Assert.Equal("", advertiser.TaxID);
				Assert.Equal(0, advertiser.RevenueShare);

				User publisher = manager.GetUser(AddUser(UserType.Publisher, 25).ID);
				Assert.Equal(0, publisher.AdvertisingCredit);
			});
		}

		[Fact]
		public void DuplicateOrEmptyUserNameIsRefused()
		{
			Site.Run(() =>
			{
				UserManager manager = new UserManager();
				User first = AddUser(UserType.Advertiser, 0);

				User copy = new User();
				copy.UserName = first.UserName;
				copy.Password = "other";
				Exception duplicate = Assert.Throws<Exception>(() => manager.AddUser(copy));
				Assert.Equal("User name already exist.", duplicate.Message);

				User second = AddUser(UserType.Advertiser, 0);
				second.UserName = first.UserName;
				// Renaming one user onto another user's name is refused on update as well.
				Assert.Throws<Exception>(() => manager.UpdateUser(second));

				copy.UserName = "";
				Assert.Equal("Invalid user name.", Assert.Throws<Exception>(() => manager.AddUser(copy)).Message);
				// An empty name throws here, whereas an unknown name gives false and GetUser gives
				// null.
				Assert.Throws<Exception>(() => manager.UserExists(""));
				Assert.False(manager.UserExists(Site.Unique("nobody")));
				Assert.Null(manager.GetUser(Site.Unique("nobody")));
			});
		}

		[Fact]
		public void ManyUsersAreSuspendedActivatedAndDeleted()
		{
			Site.Run(() =>
			{
				UserManager manager = new UserManager();
				User active = AddUser(UserType.Publisher, 0);
				User deleted = AddUser(UserType.Publisher, 0);
				manager.DeleteUser(deleted.ID);

				// Only active users are suspended.
				manager.SuspendUsers(new int[] { active.ID, deleted.ID });
				Assert.Equal(UserStatus.Suspended, manager.GetUser(active.ID).Status);
				Assert.Equal(UserStatus.Deleted, manager.GetUser(deleted.ID).Status);

				// Activation also restores a deleted user, unlike suspension.
				manager.ActivateUsers(new int[] { active.ID, deleted.ID });
				Assert.Equal(UserStatus.Active, manager.GetUser(active.ID).Status);
				Assert.Equal(UserStatus.Active, manager.GetUser(deleted.ID).Status);

				manager.DeleteUsers(new int[] { active.ID, deleted.ID });
				Assert.Equal(UserStatus.Deleted, manager.GetUser(active.ID).Status);
				Assert.Equal(UserStatus.Deleted, manager.GetUser(deleted.ID).Status);
			});
		}
	}
}
