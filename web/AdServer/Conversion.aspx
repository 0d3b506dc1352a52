<%@ Page Language="C#" EnableViewState="false" %>
<%@ Import Namespace="Fenvetra.AdStation.AdServing" %>
<script runat="server">
	// Records a conversion of the click whose cookie the visitor carries.
	void Page_Load(object sender, EventArgs e)
	{
		new ConversionTracker().ProcessConversion(int.Parse(Request.QueryString["user"]), int.Parse(Request.QueryString["campaign"]),
			double.Parse(Request.QueryString["value"], System.Globalization.CultureInfo.InvariantCulture));
	}
</script>