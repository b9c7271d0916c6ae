namespace LicenseServices.Requests
{
    /// <summary>
    /// The types of web requests.
    /// </summary>
    public static class ReqTypeConst
    {
        /// <summary>Retrieves the license of a single user.</summary>
        public const string SingleUserLicenseRetrieval = "SingleUserLicenseRetrieval";
    }
}
