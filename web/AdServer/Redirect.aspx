<%@ Page Language="C#" EnableViewState="false" %>
<%@ Import Namespace="Fenvetra.AdStation.AdServing" %>
<script runat="server">
	// Follows an ad click: the whole query string is the click data that AdServer URL-encoded.
	void Page_Load(object sender, EventArgs e)
	{
		string url = new ClickServer().ProcessClick(Server.UrlDecode(Request.ServerVariables["QUERY_STRING"]));
		if(url != null) Response.Redirect(Server.UrlDecode(url));
	}
</script>