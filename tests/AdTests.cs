/*
 * Helpers create an ad format, a template and a unit under unique names and return their database
 * IDs; tests then run each manager's add, read, update and delete cycle, along with the default ad
 * manager's. Each helper looks up the new row's ID by its unique name through WebsiteTests.Scalar.
 * The serving tests build their whole ad chain from these three helpers, and their template refers
 * to fields by position, with #AD_FIELD1 for the first name passed to AddFormat.
 */
using System;
using Fenvetra.AdStation.AdvertisementManagement;
using Fenvetra.AdStation.UserManagement;
using Xunit;

namespace Fenvetra.AdStation.Tests
{
	public class AdTests
	{
		public static int AddFormat(params string[] fieldNames)
		{
			AdFormat format = new AdFormat();
			format.Name = Site.Unique("format");
			format.Fields = new AdDataField[fieldNames.Length];
			for(int i = 0; i < fieldNames.Length; i++)
			{
				format.Fields[i] = new AdDataField();
				format.Fields[i].Name = fieldNames[i];
				// Every field gets length 40, a value the format test checks.
				format.Fields[i].Length = 40;
				// Only a field named exactly "Link" becomes the link field.
				format.Fields[i].IsLinkField = fieldNames[i] == "Link";
			}
			new AdFormatManager().AddFormat(format);
			return WebsiteTests.Scalar("SELECT ID FROM HL_AdFormat WHERE Name = '" + format.Name + "';");
		}

		public static int AddTemplate(int formatId, string template)
		{
			AdTemplate adTemplate = new AdTemplate();
			adTemplate.Name = Site.Unique("template");
			adTemplate.Template = template;
			adTemplate.AdFormatID = formatId;
			new AdTemplateManager().AddTemplate(adTemplate);
			return WebsiteTests.Scalar("SELECT ID FROM HL_AdTemplate WHERE Name = '" + adTemplate.Name + "';");
		}

		public static int AddUnit(int templateId, string template, params string[] optionNames)
		{
			AdUnit unit = new AdUnit();
			unit.Name = Site.Unique("unit");
			unit.AdTemplateID = templateId;
			unit.Template = template;
			unit.OptionFields = new OptionField[optionNames.Length];
			for(int i = 0; i < optionNames.Length; i++)
			{
				unit.OptionFields[i] = new OptionField();
				unit.OptionFields[i].Name = optionNames[i];
				// Every option field gets length 7, which the unit test reads back.
				unit.OptionFields[i].Length = 7;
			}
			new AdUnitManager().AddUnit(unit);
			return WebsiteTests.Scalar("SELECT ID FROM HL_AdUnit WHERE Name = '" + unit.Name + "';");
		}

		/// <summary>
		/// The link field moves from the third field to the second and persists after the update. A
		/// format whose first field is Link marks that first field.
		/// </summary>
		[Fact]
		public void FormatKeepsItsFieldsAndLinkField()
		{
			Site.Run(() =>
			{
				AdFormatManager manager = new AdFormatManager();
				int id = AddFormat("Title", "Text", "Link");
				AdFormat format = manager.GetFormat(id);
				Assert.Equal(3, format.Fields.Length);
				Assert.Equal("Text", format.Fields[1].Name);
				Assert.Equal(40, format.Fields[1].Length);
				Assert.False(format.Fields[1].IsLinkField);
				Assert.True(format.Fields[2].IsLinkField);

				format.Fields[2].IsLinkField = false;
				format.Fields[1].IsLinkField = true;
				manager.UpdateFormat(format);
				Assert.True(manager.GetFormat(id).Fields[1].IsLinkField);
				Assert.True(manager.GetFormat(AddFormat("Link", "Title")).Fields[0].IsLinkField);

				AdFormat copy = new AdFormat();
				copy.Name = format.Name;
				// A duplicate name is refused with this exact message, and ID 0 throws rather than
				// returning null.
				Assert.Equal("Ad format name already exist.", Assert.Throws<Exception>(() => manager.AddFormat(copy)).Message);
				Assert.Throws<Exception>(() => manager.GetFormat(0));

				manager.DeleteFormat(new int[] { id });
				// A deleted format reads back as null.
				Assert.Null(manager.GetFormat(id));
			});
		}

		[Fact]
		public void TemplateIsAddedReadUpdatedAndDeleted()
		{
			Site.Run(() =>
			{
				AdTemplateManager manager = new AdTemplateManager();
				// The format ID is stored exactly as given; this test does not create format 3.
				int id = AddTemplate(3, "<a href=\"#AD_FIELD2\">#AD_FIELD1</a>");
				AdTemplate template = manager.GetTemplate(id);
				Assert.Equal("<a href=\"#AD_FIELD2\">#AD_FIELD1</a>", template.Template);
				Assert.Equal(3, template.AdFormatID);

				template.Template = "<b>#AD_FIELD1</b>";
				manager.UpdateTemplate(template);
				Assert.Equal("<b>#AD_FIELD1</b>", manager.GetTemplate(id).Template);

				AdTemplate copy = new AdTemplate();
				copy.Name = template.Name;
				Assert.Equal("Template name already exist.", Assert.Throws<Exception>(() => manager.AddTemplate(copy)).Message);

				manager.DeleteTemplate(new int[] { id });
				Assert.Null(manager.GetTemplate(id));
			});
		}

		[Fact]
		public void UnitCountsItsAdsAndKeepsItsOptions()
		{
			Site.Run(() =>
			{
				AdUnitManager manager = new AdUnitManager();
				// NumberOfAds is counted from the #AD markers in the template: three here, and one
				// after the template becomes "#AD".
				int id = AddUnit(2, "<div style=\"color:#UNIT_OPTION1\">#AD #AD #AD</div>", "Color");
				AdUnit unit = manager.GetUnit(id);
				Assert.Equal(3, unit.NumberOfAds);
				Assert.Equal(2, unit.AdTemplateID);
				Assert.Equal("Color", unit.OptionFields[0].Name);
				Assert.Equal(7, unit.OptionFields[0].Length);

				unit.Template = "#AD";
				unit.Width = -5;
				manager.UpdateUnit(unit);
				unit = manager.GetUnit(id);
				Assert.Equal(1, unit.NumberOfAds);
				// A width of -5 reads back as 0.
				Assert.Equal(0, unit.Width);

				AdUnit copy = new AdUnit();
				copy.Name = unit.Name;
				Assert.Equal("Ad unit name already exist.", Assert.Throws<Exception>(() => manager.AddUnit(copy)).Message);

				manager.DeleteUnit(new int[] { id });
				Assert.Null(manager.GetUnit(id));
			});
		}

		[Fact]
		public void DefaultAdIsAddedReadUpdatedAndDeleted()
		{
			Site.Run(() =>
			{
				DefaultAdManager manager = new DefaultAdManager();
				int userId = UserManagerTests.AddUser(UserType.Publisher, 0).ID;
				DefaultAd ad = new DefaultAd();
				ad.UserID = userId;
				ad.Name = "House ad";
				ad.Type = DefaultAdType.Html;
				// Surrounding spaces are trimmed on storage, as the read-back content shows.
				ad.Content = " <b>Our own ad</b> ";
				manager.AddDefaultAd(ad);
				// The first default ad of a new user gets ID 1.
				Assert.Equal(1, ad.ID);

				DefaultAd read = manager.GetDefaultAd(userId, 1);
				Assert.Equal("<b>Our own ad</b>", read.Content);
				Assert.Equal(DefaultAdType.Html, read.Type);
				read.Type = DefaultAdType.Url;
				read.Content = "http://house.example.org";
				manager.UpdateDefaultAd(read);
				Assert.Equal(DefaultAdType.Url, manager.GetDefaultAd(userId, 1).Type);

				manager.DeleteDefaultAd(userId, new int[] { 1 });
				// After deletion, a read returns an ad with ID 0 rather than null, unlike formats,
				// templates and units; ID 0 itself throws.
				Assert.Equal(0, manager.GetDefaultAd(userId, 1).ID);
				Assert.Throws<Exception>(() => manager.GetDefaultAd(userId, 0));
			});
		}
	}
}
