/*
 * Writes session messages to the console; an assigned background worker is discarded, and Clear
 * only resets the connection-failure flag.
 */
using System;
using System.ComponentModel;
using LicenseServices;

namespace SessionLogging
{
    class SessionLogger : ISessionLogger
    {
        public BackgroundWorker BGWorker { set { } }
        public void Log(string aMessage)
        {
            System.Console.WriteLine(aMessage);
        }
        public bool ConnectionAttemptFailed { get; set; }
        public void Clear()
        {
            ConnectionAttemptFailed = false;
        }
    }
}
