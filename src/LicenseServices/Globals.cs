namespace LicenseServices
{
    /// <summary>
    /// Settings of the licensing core.
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// The interval, in milliseconds, at which the provider sends its queued requests or checks its licenses in on Windows.
        /// Read when the provider is made.
        /// </summary>
        public static double WindowsCheckinInterval = 2000;
    }
}
