namespace LicenseServices
{
    using SessionLogging;
    using SessionLogView;

    /// <summary>
    /// The start of the licensing core: makes the one provider and initializes it with the program's session logger and view.
    /// </summary>
    public static class LicensingAssistant
    {
        /// <summary>
        /// The one provider.
        /// </summary>
        private static LicenseServiceProvider instance;

        /// <summary>
        /// Gets the one provider, made and initialized at its first use.
        /// </summary>
        public static LicenseServiceProvider Instance
        {
            get
            {
                lock (typeof(LicensingAssistant))
                {
                    if (instance == null)
                    {
                        instance = new LicenseServiceProvider();
                        instance.Initialize(new SessionLogger(), new SessionLogViewer());
                    }

                    return instance;
                }
            }
        }
    }
}
