/*
 * Tests the website, zone and category managers against the database; each class offers a helper
 * that other tests reuse to create a record with a unique name. Websites are addressed by the
 * owner's user ID plus a number the tests expect to start at 1 for each user, and zones by user,
 * website and a number starting at 1 for each website. Status operations must act only on records
 * in the status they start from, and duplicate names or ID 0 must raise exceptions with fixed
 * messages.
 */
using System;
using Fenvetra.AdStation.UserManagement;
using Fenvetra.AdStation.WebsiteManagement;
using Xunit;

namespace Fenvetra.AdStation.Tests
{
	public class WebsiteTests
	{
		/// <summary>
		/// The manager is expected to set website.ID, which callers read straight after.
		/// </summary>
		public static Website AddWebsite(int userId, WebsiteStatus status)
		{
			Website website = new Website();
			website.UserID = userId;
			website.Name = Site.Unique("site");
			website.Url = "http://publisher.example.org";
			website.Status = status;
			new WebsiteManager().AddWebsite(website);
			return website;
		}

		public static int Scalar(string sql)
		{
			// A null result becomes 0; any other text must parse as an integer, for example "1"
			// from COUNT(*) gives 1.
			string value = AdServingTests.Query(sql);
			return value == null ? 0 : int.Parse(value);
		}

		[Fact]
		public void WebsiteIsAddedReadUpdatedAndDeleted()
		{
			Site.Run(() =>
			{
				WebsiteManager manager = new WebsiteManager();
				int userId = UserManagerTests.AddUser(UserType.Publisher, 0).ID;
				Website first = AddWebsite(userId, WebsiteStatus.Active);
				Website second = AddWebsite(userId, WebsiteStatus.Active);
				// IDs count per user, so a fresh user's first two websites are 1 and 2.
				Assert.Equal(1, first.ID);
				Assert.Equal(2, second.ID);

				Website read = manager.GetWebsite(userId, 2);
				Assert.Equal(second.Name, read.Name);
				Assert.Equal("http://publisher.example.org", read.Url);
				read.Description = "News";
				manager.UpdateWebsite(read);
				Assert.Equal("News", manager.GetWebsite(userId, 2).Description);

				// Deleting marks the status and keeps the row readable, while number 3 was never
				// added and reads as null.
				manager.DeleteWebsite(userId, new int[] { 1, 2 });
				Assert.Equal(WebsiteStatus.Deleted, manager.GetWebsite(userId, 1).Status);
				Assert.Null(manager.GetWebsite(userId, 3));
			});
		}

		[Fact]
		public void WebsiteStatusChangesOnlyFromTheStatusItNames()
		{
			Site.Run(() =>
			{
				WebsiteManager manager = new WebsiteManager();
				int userId = UserManagerTests.AddUser(UserType.Publisher, 0).ID;
				int pending = AddWebsite(userId, WebsiteStatus.Pending).ID;
				int refused = AddWebsite(userId, WebsiteStatus.Pending).ID;
				int active = AddWebsite(userId, WebsiteStatus.Active).ID;

				// Pairs of user ID and website number let one call span users; the pending site
				// becomes active and the active one stays as it is.
				manager.ApproveWebsite(new int[,] { { userId, pending }, { userId, active } });
				manager.DisapproveWebsite(new int[,] { { userId, refused } }, "Adult content");
				// Disabling applies only to the active site and stores the reason trimmed of its
				// spaces; the disapproved site keeps its status.
				manager.DisableWebsite(userId, new int[] { active, refused }, " Spam ");
				Assert.Equal(WebsiteStatus.Active, manager.GetWebsite(userId, pending).Status);
				Assert.Equal(WebsiteStatus.Disapproved, manager.GetWebsite(userId, refused).Status);
				Assert.Equal("Adult content", manager.GetWebsite(userId, refused).Reason);
				Assert.Equal(WebsiteStatus.Disabled, manager.GetWebsite(userId, active).Status);
				Assert.Equal("Spam", manager.GetWebsite(userId, active).Reason);

				// Enabling restores only the disabled site; the disapproved one stays disapproved.
				manager.EnableWebsite(userId, new int[] { active, refused });
				Assert.Equal(WebsiteStatus.Active, manager.GetWebsite(userId, active).Status);
				Assert.Equal(WebsiteStatus.Disapproved, manager.GetWebsite(userId, refused).Status);
			});
		}

		[Fact]
		public void DuplicateNameOrInvalidIdIsRefused()
		{
			Site.Run(() =>
			{
				int userId = UserManagerTests.AddUser(UserType.Publisher, 0).ID;
				Website website = AddWebsite(userId, WebsiteStatus.Active);
				Website copy = AddWebsite(userId, WebsiteStatus.Active);
				// Both sites already exist, so giving the copy the first site's name makes both
				// adding and updating clash.
				copy.Name = website.Name;
				Assert.Equal("Website name already exist.", Assert.Throws<Exception>(() => new WebsiteManager().AddWebsite(copy)).Message);
				Assert.Throws<Exception>(() => new WebsiteManager().UpdateWebsite(copy));
				// ID 0 is refused with an exception rather than a null result.
				Assert.Equal("Invalid website ID.", Assert.Throws<Exception>(() => new WebsiteManager().GetWebsite(userId, 0)).Message);

				Zone zone = ZoneTests.AddZone(userId, website.ID);
				Zone sameName = ZoneTests.AddZone(userId, website.ID);
				sameName.Name = zone.Name;
				Assert.Equal("Zone name already exist.", Assert.Throws<Exception>(() => new ZoneManager().AddZone(sameName)).Message);
				Assert.Throws<Exception>(() => new ZoneManager().UpdateZone(sameName));
				Assert.Equal("Invalid zone ID.", Assert.Throws<Exception>(() => new ZoneManager().GetZone(userId, website.ID, 0)).Message);

				Category category = CategoryTests.AddCategory();
				Category sameCategory = new Category();
				sameCategory.Name = category.Name;
				Assert.Equal("Category name already exist.", Assert.Throws<Exception>(() => new CategoryManager().AddCategory(sameCategory)).Message);
				// Deleting a category into itself is refused, because the second argument is where
				// its websites move.
				Assert.Throws<Exception>(() => new CategoryManager().DeleteCategory(category.ID, category.ID));
				// ID 0 throws, whereas a deleted category's ID reads as null.
				Assert.Throws<Exception>(() => new CategoryManager().GetCategory(0));
			});
		}
	}

	public class ZoneTests
	{
		/// <summary>
		/// Makes a zone on ad unit 1 with a minimum CPC of 0.2; the manager is expected to fill in
		/// zone.ID.
		/// </summary>
		public static Zone AddZone(int userId, int websiteId)
		{
			Zone zone = new Zone();
			zone.UserID = userId;
			zone.WebsiteID = websiteId;
			zone.Name = Site.Unique("zone");
			zone.AdUnitID = 1;
			zone.MinimumCpc = 0.2;
			new ZoneManager().AddZone(zone);
			return zone;
		}

		[Fact]
		public void ZoneIsAddedReadUpdatedAndDeleted()
		{
			Site.Run(() =>
			{
				ZoneManager manager = new ZoneManager();
				int userId = UserManagerTests.AddUser(UserType.Publisher, 0).ID;
				int websiteId = WebsiteTests.AddWebsite(userId, WebsiteStatus.Active).ID;
				// Only the zone writes and reads run under the decimal comma, so 0.2 and 1.5 must
				// round-trip unchanged.
				Site.UseDecimalComma();
				Zone zone = AddZone(userId, websiteId);
				Assert.Equal(1, zone.ID);

				Zone read = manager.GetZone(userId, websiteId, 1);
				Assert.Equal(zone.Name, read.Name);
				Assert.Equal(0.2, read.MinimumCpc);
				read.AdUnitID = 7;
				read.MinimumCpm = 1.5;
				manager.UpdateZone(read);
				read = manager.GetZone(userId, websiteId, 1);
				Assert.Equal(7, read.AdUnitID);
				Assert.Equal(1.5, read.MinimumCpm);

				// Deletion marks the zone's status, and the zone is still read back.
				manager.DeleteZone(userId, websiteId, new int[] { 1 });
				Assert.Equal(ZoneStatus.Deleted, manager.GetZone(userId, websiteId, 1).Status);
			});
		}
	}

	public class CategoryTests
	{
		public static Category AddCategory()
		{
			Category category = new Category();
			category.Name = Site.Unique("category");
			new CategoryManager().AddCategory(category);
			// The ID is read back from HL_Category by the unique name.
			category.ID = WebsiteTests.Scalar("SELECT ID FROM HL_Category WHERE Name = '" + category.Name + "';");
			return category;
		}

		[Fact]
		public void CategoryIsAddedUpdatedAndDeletedMovingItsWebsites()
		{
			Site.Run(() =>
			{
				CategoryManager manager = new CategoryManager();
				Category sports = AddCategory();
				Category news = AddCategory();
				Assert.Equal(sports.Name, manager.GetCategory(sports.ID).Name);
				sports.Name = Site.Unique("sports");
				manager.UpdateCategory(sports);
				Assert.Equal(sports.Name, manager.GetCategory(sports.ID).Name);

				int userId = UserManagerTests.AddUser(UserType.Publisher, 0).ID;
				Website website = WebsiteTests.AddWebsite(userId, WebsiteStatus.Active);
				// One overload takes IDs and the other takes objects; the count of 1 shows the
				// second call replaced the first rather than adding a row.
				manager.AddWebsiteToCategory(news.ID, userId, website.ID);
				manager.AddWebsiteToCategory(sports, website);
				string where = " FROM HL_WebsiteCategory WHERE UserID = " + userId + ";";
				Assert.Equal(1, WebsiteTests.Scalar("SELECT COUNT(*)" + where));
				Assert.Equal(sports.ID, WebsiteTests.Scalar("SELECT CategoryID" + where));

				// Removes sports and moves its websites to news.
				manager.DeleteCategory(sports.ID, news.ID);
				Assert.Null(manager.GetCategory(sports.ID));
				Assert.Equal(news.ID, WebsiteTests.Scalar("SELECT CategoryID" + where));
			});
		}
	}
}
