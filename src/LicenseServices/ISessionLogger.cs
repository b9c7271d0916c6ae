/*
 * Declares a session logger that records and clears messages and reports failed connection
 * attempts.
 */
using System.ComponentModel;

namespace LicenseServices
{
	public interface ISessionLogger
	{
		BackgroundWorker BGWorker { set; }

		void Log(string message);

		bool ConnectionAttemptFailed { get; }

		void Clear();
	}
}
