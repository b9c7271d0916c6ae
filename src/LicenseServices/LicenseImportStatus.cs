namespace LicenseServices
{
    /// <summary>
    /// The state of one license import.
    /// </summary>
    public class LicenseImportStatus
    {
        /// <summary>Gets or sets the imported license's id.</summary>
        public string LicenseId { get; set; }

        /// <summary>Gets or sets the state of the import.</summary>
        public LicenseImportState State { get; set; }

        /// <summary>Gets or sets what the service said of the import.</summary>
        public string Message { get; set; }
    }
}
