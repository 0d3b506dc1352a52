/*
 * Enumerations for campaign targeting: the attribute a target applies to, and the operating
 * systems that can be targeted, both numbered from 1.
 */
namespace Fenvetra.AdStation.AdvertisementManagement
{
	using System.Data.SqlClient;

	using Fenvetra.AdStation;
	using Fenvetra.AdStation.UserManagement;
	
	public enum CampaignTargetType
	{
		Country		= 1, 
		Browser		= 2, 
		Platform	= 3
	}

	public enum SystemTarget
	{
		Windows		= 1, 
		Windows2000	= 2, 
		WindowsXP	= 3, 
		MacOS		= 4, 
		MacOSX		= 5, 
		Linux		= 6, 
		Unix		= 7
	}
}	
