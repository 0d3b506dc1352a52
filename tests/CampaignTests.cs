/*
 * Campaign groups and campaigns are tested through their managers, each test inside Site.Run.
 * AddGroup saves a group, while NewCampaign builds an unsaved campaign with one zone location
 * (owner 4, website 5, zone 6) and one country target, both carrying the given status. The serving
 * tests start from these two builders as well. Group and campaign IDs count from 1 for each user,
 * so tests address records by that number. The status tests show that each state change touches
 * only records in the state it moves from.
 */
using System;
using Fenvetra.AdStation.AdvertisementManagement;
using Fenvetra.AdStation.UserManagement;
using Xunit;

namespace Fenvetra.AdStation.Tests
{
	public class CampaignGroupTests
	{
		public static CampaignGroup AddGroup(int userId)
		{
			CampaignGroup group = new CampaignGroup();
			group.UserID = userId;
			// The padded name is stored trimmed, as the group test checks.
			group.Name = " Spring ";
			new CampaignGroupManager().AddGroup(group);
			// AddGroup has set the ID by this point, so the caller can read it.
			return group;
		}

		/// <summary>
		/// A user's first two groups get IDs 1 and 2.
		/// </summary>
		[Fact]
		public void GroupIsAddedUpdatedPausedResumedAndDeleted()
		{
			Site.Run(() =>
			{
				CampaignGroupManager manager = new CampaignGroupManager();
				int userId = UserManagerTests.AddUser(UserType.Advertiser, 0).ID;
				Assert.Equal(1, AddGroup(userId).ID);
				Assert.Equal(2, AddGroup(userId).ID);

				CampaignGroup group = manager.GetGroup(userId, 1);
				Assert.Equal("Spring", group.Name);
				group.Name = "Summer";
				manager.UpdateGroup(group);
				Assert.Equal("Summer", manager.GetGroup(userId, 1).Name);

				// Pause applies to active groups, resume to paused ones.
				manager.PauseGroup(userId, new int[] { 1 });
				manager.ResumeGroup(userId, new int[] { 2 });
				Assert.Equal(CampaignGroupStatus.Paused, manager.GetGroup(userId, 1).Status);
				Assert.Equal(CampaignGroupStatus.Active, manager.GetGroup(userId, 2).Status);
				manager.ResumeGroup(userId, new int[] { 1 });
				Assert.Equal(CampaignGroupStatus.Active, manager.GetGroup(userId, 1).Status);

				// A deleted group is not resumed. An unknown ID reads as null, while ID 0 throws.
				manager.DeleteGroup(userId, new int[] { 1, 2 });
				manager.ResumeGroup(userId, new int[] { 1 });
				Assert.Equal(CampaignGroupStatus.Deleted, manager.GetGroup(userId, 1).Status);
				Assert.Null(manager.GetGroup(userId, 3));
				Assert.Throws<Exception>(() => manager.GetGroup(userId, 0));
			});
		}
	}

	public class CampaignTests
	{
		/// <summary>
		/// Bid 0.5, quantity 100 and format 1 are defaults that Setup overrides. The target has
		/// only its type set; Setup fills the target ID when a country is given.
		/// </summary>
		public static Campaign NewCampaign(int userId, int groupId, CampaignType type, CampaignStatus status)
		{
			Campaign campaign = new Campaign();
			campaign.UserID = userId;
			campaign.GroupID = groupId;
			campaign.Name = "Shoes";
			campaign.Advertisement = "Shoes\nhttp://shop.example.org";
			campaign.Type = type;
			campaign.MaximumBid = 0.5;
			campaign.Quantity = 100;
			campaign.AdFormatID = 1;
			campaign.Status = status;
			campaign.StartDate = new DateTime(2026, 1, 1);
			campaign.EndDate = new DateTime(2026, 12, 31);

			CampaignLocation location = new CampaignLocation();
			location.Type = CampaignLocationType.Zone;
			location.WebsiteOwnerID = 4;
			location.WebsiteID = 5;
			location.ZoneID = 6;
			location.Status = status;
			campaign.Location = new CampaignLocation[] { location };

			CampaignTarget target = new CampaignTarget();
			target.Type = CampaignTargetType.Country;
			campaign.Target = new CampaignTarget[] { target };
			return campaign;
		}

		[Fact]
		public void CampaignIsAddedReadUpdatedAndDeleted()
		{
			Site.Run(() =>
			{
				// The decimal-comma culture checks that the 0.5 bid survives storage and reading.
				Site.UseDecimalComma();
				CampaignManager manager = new CampaignManager();
				int userId = UserManagerTests.AddUser(UserType.Advertiser, 0).ID;
				Campaign campaign = NewCampaign(userId, 1, CampaignType.Cpd, CampaignStatus.Active);
				// The creation time of day is kept, not just the date.
				campaign.CreationDate = new DateTime(2026, 3, 4, 15, 30, 0);
				manager.AddCampaign(campaign);
				Assert.Equal(1, campaign.ID);

				Campaign read = manager.GetCampaign(userId, 1);
				Assert.Equal("Shoes\nhttp://shop.example.org", read.Advertisement);
				Assert.Equal(CampaignType.Cpd, read.Type);
				Assert.Equal(new DateTime(2026, 12, 31), read.EndDate);
				Assert.Equal(new DateTime(2026, 3, 4, 15, 30, 0), read.CreationDate);
				Assert.Equal(6, read.Location[0].ZoneID);
				Assert.Equal(CampaignTargetType.Country, read.Target[0].Type);

				read.Name = "Boots";
				// The update replaces the locations, so exactly one location remains, now at zone
				// 8.
				read.Location[0].ZoneID = 8;
				manager.UpdateCampaign(read);
				read = manager.GetCampaign(userId, 1);
				Assert.Equal("Boots", read.Name);
				Assert.Single(read.Location);
				Assert.Equal(8, read.Location[0].ZoneID);
				Assert.Equal(0.5, read.MaximumBid);

				read.Name = "Sandals";
				// A null target makes the update throw. The stored name, location and target stay
				// as they were before the failed call.
				read.Target = null;
				Assert.ThrowsAny<Exception>(() => manager.UpdateCampaign(read));
				read = manager.GetCampaign(userId, 1);
				Assert.Equal("Boots", read.Name);
				Assert.Single(read.Location);
				Assert.Single(read.Target);

				// Deleting marks the campaign Deleted; it can still be read.
				manager.DeleteCampaign(userId, new int[] { 1 });
				Assert.Equal(CampaignStatus.Deleted, manager.GetCampaign(userId, 1).Status);
			});
		}

		[Fact]
		public void CampaignStatusChangesOnlyFromTheStatusItNames()
		{
			Site.Run(() =>
			{
				CampaignManager manager = new CampaignManager();
				int userId = UserManagerTests.AddUser(UserType.Advertiser, 0).ID;
				// Campaign 1 starts Active, while 2 and 3 start Pending.
				manager.AddCampaign(NewCampaign(userId, 1, CampaignType.Cpc, CampaignStatus.Active));
				manager.AddCampaign(NewCampaign(userId, 1, CampaignType.Cpc, CampaignStatus.Pending));
				manager.AddCampaign(NewCampaign(userId, 1, CampaignType.Cpc, CampaignStatus.Pending));

				// Pause touches only active campaigns and resume only paused ones, so Pending
				// campaign 2 is unchanged by both.
				manager.PauseCampaign(userId, new int[] { 1, 2 });
				Assert.Equal(CampaignStatus.Paused, manager.GetCampaign(userId, 1).Status);
				Assert.Equal(CampaignStatus.Pending, manager.GetCampaign(userId, 2).Status);
				manager.ResumeCampaign(userId, new int[] { 1, 2 });
				Assert.Equal(CampaignStatus.Active, manager.GetCampaign(userId, 1).Status);
				Assert.Equal(CampaignStatus.Pending, manager.GetCampaign(userId, 2).Status);

				// Approve moves Pending campaign 2 to Active; disapprove stores its reason on
				// campaign 3.
				manager.ApproveCampaign(new int[,] { { userId, 1 }, { userId, 2 } });
				manager.DisapproveCampaign(new int[,] { { userId, 3 } }, "Misleading");
				Assert.Equal(CampaignStatus.Active, manager.GetCampaign(userId, 2).Status);
				Assert.Equal(CampaignStatus.Disapproved, manager.GetCampaign(userId, 3).Status);
				Assert.Equal("Misleading", manager.GetCampaign(userId, 3).Reason);

				// Disable affects Active campaign 2 but leaves Disapproved campaign 3 as it is.
				// Enable restores Active and clears the reason to "".
				manager.DisableCampaign(userId, new int[] { 2, 3 }, "Unpaid");
				Assert.Equal(CampaignStatus.Disabled, manager.GetCampaign(userId, 2).Status);
				Assert.Equal(CampaignStatus.Disapproved, manager.GetCampaign(userId, 3).Status);
				manager.EnableCampaign(userId, new int[] { 2 });
				Assert.Equal(CampaignStatus.Active, manager.GetCampaign(userId, 2).Status);
				Assert.Equal("", manager.GetCampaign(userId, 2).Reason);
			});
		}

		[Fact]
		public void LocationStatusChangesOnlyFromTheStatusItNames()
		{
			Site.Run(() =>
			{
				CampaignManager manager = new CampaignManager();
				int userId = UserManagerTests.AddUser(UserType.Advertiser, 0).ID;
				manager.AddCampaign(NewCampaign(userId, 1, CampaignType.Cpc, CampaignStatus.Active));
				manager.AddCampaign(NewCampaign(userId, 1, CampaignType.Cpc, CampaignStatus.Pending));
				manager.AddCampaign(NewCampaign(userId, 1, CampaignType.Cpc, CampaignStatus.Pending));

				// The owner, website and zone 4, 5, 6 match NewCampaign's location. Each row is
				// {user, campaign}, and only the active location is disabled.
				manager.DisableCampaignLocation(4, 5, 6, new int[,] { { userId, 1 }, { userId, 2 } }, "Off topic");
				Assert.Equal(CampaignStatus.Disabled, manager.GetCampaign(userId, 1).Location[0].Status);
				Assert.Equal("Off topic", manager.GetCampaign(userId, 1).Location[0].Reason);
				Assert.Equal(CampaignStatus.Pending, manager.GetCampaign(userId, 2).Location[0].Status);
				manager.EnableCampaignLocation(4, 5, 6, new int[,] { { userId, 1 } }, "");
				Assert.Equal(CampaignStatus.Active, manager.GetCampaign(userId, 1).Location[0].Status);

				// Here rows are {user, campaign, website, zone}, with the owner as the first
				// argument. Pending locations become Active or Disapproved.
				manager.ApproveCampaignLocation(4, new int[,] { { userId, 2, 5, 6 } });
				manager.DisapproveCampaignLocation(4, new int[,] { { userId, 3, 5, 6 } }, "No");
				Assert.Equal(CampaignStatus.Active, manager.GetCampaign(userId, 2).Location[0].Status);
				Assert.Equal(CampaignStatus.Disapproved, manager.GetCampaign(userId, 3).Location[0].Status);
			});
		}

		/// <summary>
		/// The checks run in a fixed order: user ID, group ID, location, then target. An empty
		/// location array passes the location check, since the next failure reported is the target.
		/// Campaign ID 0 is refused on read.
		/// </summary>
		[Fact]
		public void CampaignWithoutOwnerGroupLocationOrTargetIsRefused()
		{
			Site.Run(() =>
			{
				CampaignManager manager = new CampaignManager();
				Campaign campaign = NewCampaign(0, 1, CampaignType.Cpc, CampaignStatus.Active);
				Assert.Equal("Invalid user ID.", Assert.Throws<Exception>(() => manager.AddCampaign(campaign)).Message);
				campaign.UserID = 1;
				campaign.GroupID = 0;
				Assert.Equal("Invalid group ID.", Assert.Throws<Exception>(() => manager.AddCampaign(campaign)).Message);
				campaign.GroupID = 1;
				campaign.Location = null;
				Assert.Equal("Invalid campaign location.", Assert.Throws<Exception>(() => manager.AddCampaign(campaign)).Message);
				campaign.Location = new CampaignLocation[0];
				campaign.Target = null;
				Assert.Equal("Invalid campaign target.", Assert.Throws<Exception>(() => manager.AddCampaign(campaign)).Message);
				Assert.Equal("Invalid campaign ID.", Assert.Throws<Exception>(() => manager.GetCampaign(1, 0)).Message);
			});
		}
	}
}
