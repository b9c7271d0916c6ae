namespace LicenseServices
{
    using System;

    /// <summary>
    /// A license.
    /// </summary>
    public class License
    {
        /// <summary>Gets the license's id.</summary>
        public string Uuid { get; internal set; }
    }

    /// <summary>
    /// A license installed for a product.
    /// </summary>
    public class InstalledLicense : License
    {
        /// <summary>Gets the date the license expires.</summary>
        public DateTime ExpirationDate { get; internal set; }

        /// <summary>Gets a value indicating whether the license has expired.</summary>
        public bool HasExpired
        {
            get
            {
                return this.ExpirationDate <= DateTime.Now;
            }
        }
    }

    /// <summary>
    /// The state of a product on this host.
    /// </summary>
    public enum InstallState
    {
        NotInstalled,
        Available,
        Installed,
        CheckedOut
    }

    /// <summary>
    /// What the user may do with a product.
    /// </summary>
    public enum ProductPermission
    {
        Disabled,
        Enabled,
        OnDemand
    }
}
