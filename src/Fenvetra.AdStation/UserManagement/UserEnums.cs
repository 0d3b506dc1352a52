/*
 * User status and user role enumerations; statuses count from 0 for Deleted, roles from 1.
 */
namespace Fenvetra.AdStation.UserManagement
{
	using System.Data.SqlClient;

	using Fenvetra.AdStation.WebsiteManagement;

	public enum UserStatus
	{
		Deleted			= 0, 
		Active			= 1, 
		Suspended		= 2
	}

	public enum UserType
	{
		Administrator	= 1, 
		Advertiser		= 2,
		Publisher		= 3
	}
}	
