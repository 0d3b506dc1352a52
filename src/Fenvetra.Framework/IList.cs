/*
 * Minimal interface that exposes only a read-only item count.
 */
namespace Fenvetra.Framework
{
	public interface IList
	{
		int Count
		{
			get;
		}
	}
}
