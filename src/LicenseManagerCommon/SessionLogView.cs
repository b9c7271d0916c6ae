/*
 * Implements the session log view by writing each appended piece of text to the console as its own
 * line.
 */
using System;
using LicenseServices;

namespace SessionLogView
{
    class SessionLogViewer : ISessionLogView
    {
        #region Constructors
        public SessionLogViewer()
        {
        }
        #endregion
        #region LSessionLogView Implementation
        public void AppendText(string appendLogTextString)
        {
            System.Console.WriteLine(appendLogTextString);
        }
        #endregion
    }
}
