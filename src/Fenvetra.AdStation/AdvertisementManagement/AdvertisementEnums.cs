/*
 * Enumerations for advertisement campaigns: target browsers, campaign group and campaign statuses,
 * pricing types and default ad kinds, each given explicit integer values.
 */
namespace Fenvetra.AdStation.AdvertisementManagement
{
	public enum BrowserTarget
	{
		IE			= 1, 
		Netscape	= 2, 
		Mozilla		= 3, 
		Opera		= 4
	}

	public enum CampaignGroupStatus
	{
		Deleted		= 0, 
		Active		= 1, 
		Paused		= 2
	}

	public enum CampaignStatus
	{
		Deleted		= 0, 
		Active		= 1, 
		Paused		= 2, 	
		Pending		= 3, 
		Disapproved	= 4, 
		Disabled	= 5, 
		Finished	= 6
	}

	public enum CampaignType
	{
		Cpc		= 1, 
		Cpm		= 2, 
		Cpd		= 3
	}

	public enum DefaultAdType
	{
		Url		= 1, 
		Html	= 2
	}
}	
