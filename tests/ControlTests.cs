/*
 * The web controls are checked two ways. Tests fetch the example page, its script and a theme
 * image from the running site and match exact HTML fragments. They also build controls inside
 * Site.Run and render them alone with Render, to reach errors and variants the page does not show.
 * RunPage pushes a FormPage through a full request whose output goes to a StringWriter, so the
 * tests can see where the view state field lands. The exact fragments tie the tests to the
 * rendered attribute order and whitespace.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.WebControls;
using Fenvetra.UI.WebControls;
using Fenvetra.UI.WebControls.Layouts;
using Xunit;

namespace Fenvetra.AdStation.Tests
{
	/// <summary>The web controls, as the example page web/Default.aspx shows them and rendered in the host.</summary>
	public class ControlTests
	{
		/// <summary>
		/// WebClient throws on an error status, so any failed fetch fails the test.
		/// </summary>
		private static string Fetch(string path)
		{
			using(WebClient client = new WebClient())
			{
				return client.DownloadString(Site.Url + path);
			}
		}

		/// <summary>
		/// Renders the control on its own, outside any page.
		/// </summary>
		public static string Render(Control control)
		{
			StringWriter writer = new StringWriter();
			control.RenderControl(new HtmlTextWriter(writer));
			return writer.ToString();
		}

		/// <summary>
		/// A constraint type that FlowLayout does not accept, so rendering a panel that carries it
		/// throws.
		/// </summary>
		private class OtherConstraint : ILayoutConstraint {}

		/// <summary>A page of the library holding a form, run through the page's whole life.</summary>
		private class FormPage : Fenvetra.UI.WebControls.Page
		{
			/// <summary>
			/// When true, the page uses the framework's HtmlForm instead of the library's Form.
			/// </summary>
			public bool PlainForm;

			protected override void OnInit(EventArgs e)
			{
				base.OnInit(e);
				System.Web.UI.HtmlControls.HtmlForm form = PlainForm ? new System.Web.UI.HtmlControls.HtmlForm() : new Form();
				form.Attributes["action"] = "Save.aspx";
				form.Attributes["class"] = "Edit";
				form.Controls.Add(new TextBox());
				Controls.Add(form);
			}
		}

		/// <summary>
		/// "True" shows the view state and "False" hides it. "Plain" shows it inside a framework
		/// HtmlForm, with event validation off.
		/// </summary>
		public static string RunPage(string displayViewState)
		{
			StringWriter output = new StringWriter();
			HttpContext context = new HttpContext(new SimpleWorkerRequest("Edit.aspx", "", output));
			FormPage page = new FormPage();
			page.DisplayViewState = displayViewState != "False";
			page.PlainForm = displayViewState == "Plain";
			page.EnableEventValidation = !page.PlainForm;
			page.ProcessRequest(context);
			// Flushing pushes the buffered response into the writer before it is read.
			context.Response.Flush();
			return output.ToString();
		}

		/// <summary>
		/// Root items name their panel and pass a number to the script, while leaves link directly.
		/// The page loads a script file from the site, and that file defines __HLMenu.
		/// </summary>
		[Fact]
		public void MenuBarRendersRootsBranchesAndLeavesForItsScript()
		{
			string page = Fetch("Default.aspx");
			Assert.Contains("onmouseover=\"__HLMenu.RootMouseOverEvent(event,'CampaignMenu',2);\" onclick=\"__HLMenu.RootClickEvent(event,'CampaignMenu',2);return false;\" class=\"HL_MenuItem_Root\">Campaigns</a><div id=\"CampaignMenu\" class=\"HL_MenuPanel\" style=\"display:none;visibility:hidden;position:absolute;\">", page);
			Assert.Contains("onmouseover=\"__HLMenu.BranchMouseOverEvent(event,'ReportMenu',1);\" onclick=\"__HLMenu.BranchClickEvent(event);return false;\" class=\"HL_MenuItem_Branch\">Reports</a>", page);
			Assert.Contains("<a href=\"Default.aspx?menu=clicks\" onfocus=\"this.blur();\" style=\"display:block;\" onmouseover=\"__HLMenu.LeafMouseOverEvent(event);\" class=\"HL_MenuItem_Leaf\">Clicks</a>", page);
			Assert.Contains("onmouseover=\"__HLMenu.RootMouseOverEvent(event,null,2);\" class=\"HL_MenuItem_RootLeaf\">Help</a>", page);
			Assert.Contains("<script type=\"text/javascript\" src=\"Fenvetra.UI.WebControls.js\">", page);
			Assert.Contains("var __HLMenu", Fetch("Fenvetra.UI.WebControls.js"));
		}

		[Fact]
		public void TabPanelShowsTheSelectedSectionAndNeedsTitles()
		{
			string page = Fetch("Default.aspx");
			// Each tab button passes its own container first and then the others'. Unselected
			// sections render hidden.
			Assert.Contains("<a href=\"javascript:;\" class=\"HL_TabPanel_TabButtonSelected\" onclick=\"__HLTabPanel.TabButtonClick(this,'Active_Container','Paused_Container');\" onfocus=\"this.blur();\">Active</a>", page);
			Assert.Contains("class=\"HL_TabPanel_TabButtonUnselected\" onclick=\"__HLTabPanel.TabButtonClick(this,'Paused_Container','Active_Container');\"", page);
			Assert.Contains("<div id=\"Active_Container\"><div id=\"Active\" class=\"HL_TabPanelSection\">", page);
			Assert.Contains("<div id=\"Paused_Container\" style=\"visibility:hidden;display:none;\">", page);

			Site.Run(() =>
			{
				TabPanel tabs = new TabPanel();
				tabs.Controls.Add(new TabPanelSection());
				// A section without a title throws at render time, and an empty title is refused
				// when set.
				Assert.Throws<TabTitleMissingException>(() => Render(tabs));
				Assert.Throws<ArgumentOutOfRangeException>(() => new TabPanelSection().Title = "");
			});
		}

		[Fact]
		public void ExpandableListTogglesWithTheThemeImages()
		{
			string page = Fetch("Default.aspx");
			string expand = "/App_Themes/Default/Images/HL_ExpandableListItem_Expand.gif";
			// The toggle image switches between the theme's expand and collapse images and starts
			// on expand, with the content hidden.
			Assert.Contains("<img class=\"HL_ExpandableListItem_Control\" src=\"" + expand + "\" onclick=\"__HLExpandableList.ToggleButtonClick('Help_ContentPanel',this.parentNode.childNodes[0],'" + expand + "','/App_Themes/Default/Images/HL_ExpandableListItem_Collapse.gif','Expand','Collapse');\" alt=\"Expand\" />", page);
			Assert.Contains("<div id=\"Help_ContentPanel\" class=\"HL_ExpandableListItem_Content\" style=\"visibility:hidden;display:none;\">", page);
			using(WebClient client = new WebClient())
			{
				// The first byte 'G' checks that the URL returns a GIF file rather than an error
				// page.
				Assert.Equal((byte)'G', client.DownloadData(Site.Url + expand.Substring(1))[0]);
			}
		}

		[Fact]
		public void ToolBarButtonPlacesItsTextAndResolvesApplicationUrls()
		{
			Assert.Contains("<a href=\"/Default.aspx\" style=\"display:block;\" onfocus=\"this.blur();\">Home</a>", Fetch("Default.aspx"));
			Site.Run(() =>
			{
				ToolBarButton button = new ToolBarButton();
				button.Text = "Go";
				button.ImageUrl = "~/go.gif";
				button.NavigateUrl = "~/Campaigns.aspx";
				button.TextPosition = ButtonTextPosition.Left;
				// "~/" resolves to the application root. Left places the text before the image,
				// and Bottom makes the image a block with the text after it.
				Assert.Contains("<a href=\"/Campaigns.aspx\" style=\"display:block;\" onfocus=\"this.blur();\">Go<img src=\"/go.gif\" alt=\"\" /></a>", Render(button));
				button.TextPosition = ButtonTextPosition.Bottom;
				Assert.Contains("<img src=\"/go.gif\" alt=\"\" style=\"display:block;\" />Go</a>", Render(button));
			});
		}

		[Fact]
		public void PagingPanelShowsAWindowOfPagesWithFirstAndLastLinks()
		{
			// On page 1 there is no first-page link, numbered links run up to 9, and a last-page
			// image links to page 10. Page 10 mirrors this, with a first-page image and no
			// last-page link.
			string first = Fetch("Default.aspx?p=1");
			Assert.Contains("Page <span style=\"font-weight: bold;\">1</span>\n<a href=\"/Default.aspx?p=2\">2</a>", first);
			Assert.Contains("<a href=\"/Default.aspx?p=9\">9</a>\n<a href=\"/Default.aspx?p=10\"><img src=\"App_Themes/Default/Images/HL_PagingPanel_LastPage.gif\"", first);
			Assert.DoesNotContain("FirstPage", first);

			string last = Fetch("Default.aspx?p=10");
			Assert.Contains("<a href=\"/Default.aspx?p=1\"><img src=\"App_Themes/Default/Images/HL_PagingPanel_FirstPage.gif\" title=\"First Page\" /></a>\n<a href=\"/Default.aspx?p=2\">2</a>", last);
			Assert.Contains("<span style=\"font-weight: bold;\">10</span>", last);
			Assert.DoesNotContain("LastPage", last);

		}

		[Fact]
		public void MessageBoxShowsItsTypeAndText()
		{
			// The warning type selects the WarningContent class for the text.
			Assert.Contains("<div class=\"HL_MessageBox\">\n\t<div class=\"HL_MessageBox_WarningContent\">Your credit is low.</div>", Fetch("Default.aspx"));
		}

		[Fact]
		public void PanelsLayOutTheirContents()
		{
			string page = Fetch("Default.aspx");
			// The first pane has a width of 200px and the second floats beside it without one. The
			// content panel wraps its header and body in layered divs.
			Assert.Contains("<div style=\"float:left;width:200px;\"><span>Left</span></div><div style=\"float:left;\"><span>Right</span></div>", page);
			Assert.Matches("<div class=\"HL_ContentPanel_HeaderLayer4\">\\s*<span>Summary</span>", page);
			Assert.Contains("<div class=\"HL_ContentPanel_BodyLayer4\">Three campaigns run.</div>", page);

			Site.Run(() =>
			{
				Fenvetra.UI.WebControls.Panel panel = new Fenvetra.UI.WebControls.Panel();
				panel.Controls.Add(new Label());
				panel.Layout = new FlowLayout();
				panel.Layout.Constraints.Add(new OtherConstraint());
				Assert.Throws<InvalidLayoutConstraintException>(() => Render(panel));
			});
		}

		[Fact]
		public void FormKeepsItsAttributesAndPageMovesOrHidesTheViewState()
		{
			string page = Site.Run(RunPage, "True");
			// The form keeps its action and class attributes. The page moves the view state field
			// to just before </form>, and hides it entirely when DisplayViewState is false.
			Assert.Contains("<form id=\"ctl00\" method=\"post\" action=\"Save.aspx\" class=\"Edit\">", page);
			Assert.Matches("</div>\\s*</div>\\s*<input type=\"hidden\" name=\"__VIEWSTATE\" [^>]+/></form>$", page);
			Assert.DoesNotContain("__VIEWSTATE", Site.Run(RunPage, "False"));
			// A form whose closing tag follows a tag's closing bracket.
			Assert.Matches("<input type=\"text\" name=\"ctl01\" /><input type=\"hidden\" name=\"__VIEWSTATE\" [^>]+/></form>$", Site.Run(RunPage, "Plain"));
		}
	}
}
