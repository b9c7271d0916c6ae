/*
 * Declares a sink that receives text to append to a session log display.
 */
namespace LicenseServices
{
	public interface ISessionLogView
	{
		void AppendText(string text);
	}
}
