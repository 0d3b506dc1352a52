/*
 * Lists the kinds of location a campaign can be placed in, numbered explicitly from 1.
 */
namespace Fenvetra.AdStation.AdvertisementManagement
{
	using System.Data.SqlClient;

	using Fenvetra.AdStation.UserManagement;
	using Fenvetra.AdStation.WebsiteManagement;	
	using Fenvetra.AdStation.AdvertisementManagement;	
	
	public enum CampaignLocationType
	{
		Network		= 1, 
		Category	= 2, 
		Zone		= 3
	};
}	
