<%@ Page Language="C#" EnableViewState="false" %>
<%@ Import Namespace="Fenvetra.AdStation.AdServing" %>
<script runat="server">
	// Serves an ad unit into a publisher's zone; a publisher shows this page in an iframe.
	void Page_Load(object sender, EventArgs e)
	{
		AdServer server = new AdServer();
		Response.Write(server.CreateAdUnit(Request.UserHostAddress, int.Parse(Request.QueryString["adunit"]), int.Parse(Request.QueryString["user"]),
			int.Parse(Request.QueryString["website"]), int.Parse(Request.QueryString["zone"]), int.Parse(Request.QueryString["category"]),
			int.Parse(Request.QueryString["defaultad"])));
		server.Dispose();
	}
</script>