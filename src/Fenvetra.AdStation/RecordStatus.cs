/*
 * Two numeric record states, Active as 1 and Completed as 6.
 */
namespace Fenvetra.AdStation
{
	public enum RecordStatus
	{
		Active		= 1, 
		Completed	= 6
	}
}	
