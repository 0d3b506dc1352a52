/*
 * Exception that TabPanel throws when a section has no title; the parameterless constructor
 * supplies a default message.
 */
namespace Fenvetra.UI.WebControls
{
	using System;

	public class TabTitleMissingException : Exception
	{
		public TabTitleMissingException() : base("Tab section must have a title.")
		{
		}

		public TabTitleMissingException(string message) : base(message)
		{
		}

		public TabTitleMissingException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
