/*
 * Status enumerations for websites and zones; in both, 0 means Deleted and 1 means Active.
 */
namespace Fenvetra.AdStation.WebsiteManagement
{
	using System.Data.SqlClient;

	public enum WebsiteStatus
	{
		Deleted			= 0, 
		Active			= 1, 
		Pending			= 2, 
		Disapproved		= 3, 
		Disabled		= 4
	}

	public enum ZoneStatus
	{
		Deleted			= 0, 
		Active			= 1
	}
}	
