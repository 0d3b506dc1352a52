<%@ Page Language="C#" Inherits="Fenvetra.UI.WebControls.Page" Theme="Default" %>
<%@ Register TagPrefix="hl" Namespace="Fenvetra.UI.WebControls" Assembly="Fenvetra.AdStation" %>
<%@ Import Namespace="Fenvetra.UI.WebControls.Layouts" %>
<script runat="server">
	// The web controls' example: each control once.
	void Page_Load(object sender, EventArgs e)
	{
		Paging.CurrentPage = Request.QueryString["p"] == null ? 1 : int.Parse(Request.QueryString["p"]);
		Flow.Layout = new FlowLayout();
		Flow.Layout.Constraints.Add(new FlowLayoutConstraint("200px", null));
	}
</script>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Fenvetra AdStation web controls</title>
	<script type="text/javascript" src="Fenvetra.UI.WebControls.js"></script>
</head>
<body>
<hl:Form runat="server">
	<hl:MenuBar runat="server">
		<hl:MenuItem runat="server" Text="Campaigns">
			<hl:MenuPanel runat="server" ID="CampaignMenu">
				<hl:MenuItem runat="server" Text="New campaign" NavigateUrl="Default.aspx?menu=new" />
				<hl:MenuItem runat="server" Text="Reports">
					<hl:MenuPanel runat="server" ID="ReportMenu">
						<hl:MenuItem runat="server" Text="Clicks" NavigateUrl="Default.aspx?menu=clicks" />
					</hl:MenuPanel>
				</hl:MenuItem>
			</hl:MenuPanel>
		</hl:MenuItem>
		<hl:MenuItem runat="server" Text="Websites">
			<hl:MenuPanel runat="server" ID="WebsiteMenu">
				<hl:MenuItem runat="server" Text="Zones" NavigateUrl="Default.aspx?menu=zones" />
			</hl:MenuPanel>
		</hl:MenuItem>
		<hl:MenuItem runat="server" Text="Help" NavigateUrl="Default.aspx?menu=help" />
	</hl:MenuBar>

	<hl:ToolBar runat="server">
		<hl:ToolBarButton runat="server" Text="Home" NavigateUrl="~/Default.aspx" TextPosition="Right" />
	</hl:ToolBar>

	<hl:MessageBox runat="server" MessageType="Warning" Text="Your credit is low." />

	<hl:TabPanel runat="server" ID="Tabs">
		<hl:TabPanelSection runat="server" ID="Active" Title="Active">Active campaigns</hl:TabPanelSection>
		<hl:TabPanelSection runat="server" ID="Paused" Title="Paused">Paused campaigns</hl:TabPanelSection>
	</hl:TabPanel>

	<hl:ExpandableList runat="server">
		<hl:ExpandableListItem runat="server" ID="Help" Title="What is a zone?" ExpandToolTip="Expand" CollapseToolTip="Collapse">
			A place on a publisher's page that shows ads.
		</hl:ExpandableListItem>
	</hl:ExpandableList>

	<hl:ContentPanel runat="server" Title="Summary">Three campaigns run.</hl:ContentPanel>

	<hl:Panel runat="server" ID="Flow"><asp:Label runat="server" Text="Left" /><asp:Label runat="server" Text="Right" /></hl:Panel>

	<hl:PagingPanel runat="server" ID="Paging" TotalItems="100" PageSize="10" Label="Page" />
</hl:Form>
</body>
</html>
