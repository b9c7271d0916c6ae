using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LicenseServices
{
    [Serializable]
    public class Product : IEquatable<Product>, INotifyPropertyChanged
    {
        private string _name;
        private string _fullName;
        private string _version;
        private string _fullVersion;
        private string _description;
        private string _imageSource;
        private string _mutexName;
        private string _licenseSubKeyName;
        private string _licenseHashSubKeyName;
        private string _registryLocation;
        private string _licenseRegistryRoot;
        private string _licenseRegistryLocation;
        private string _licenseHashRegistryLocation;
        private string _alternateRegistryLocation;
        private string _alternateLicenseRegistryRoot;
        private string _alternateLicenseRegistryLocation;
        private string _alternateLicenseHashRegistryLocation;

        #region PropertyBindings

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnPropertyChanged(string info) { }

        #endregion

        #region Properties

        /// <summary>
        /// Display Name of the product (may not be the file name)
        /// </summary>
        public string Name { get { if (_name != null) { return _name; } return string.Empty; } }

        /// <summary>
        /// Full product name (includes FP)
        /// </summary>
        public string FullName { get { if (_fullName != null) { return _fullName; } return string.Empty; } }

        /// <summary>
        /// User-friendly version (M.m.t FPxx)
        /// </summary>
        public string Version { get { if (_version != null) { return _version; } return string.Empty; } }

        /// <summary>
        /// Version corresponding to the FPnn0000 format
        /// </summary>
        public string FullVersion { get { if (_fullVersion != null) { return _fullVersion; } return string.Empty; } }

        public string Description { get { if (_description != null) { return _description; } return string.Empty; } }

        /// <summary>
        /// Address of image resource file used in User Interface display
        /// </summary>
        public string ImageSource { get { if (_imageSource != null) { return _imageSource; } return string.Empty; } }

        public string MutexName { get { if (_mutexName != null) { return _mutexName; } return string.Empty; } }

        public string LicenseSubKeyName { get { if (_licenseSubKeyName != null) { return _licenseSubKeyName; } return string.Empty; } }

        public string LicenseHashSubKeyName { get { if (_licenseHashSubKeyName != null) { return _licenseHashSubKeyName; } return string.Empty; } }

        public string RegistryLocation { get { if (_registryLocation != null) { return _registryLocation; } return string.Empty; } }

        public string LicenseRegistryRoot { get { if (_licenseRegistryRoot != null) { return _licenseRegistryRoot; } return string.Empty; } }

        public string LicenseRegistryLocation { get { if (_licenseRegistryLocation != null) { return _licenseRegistryLocation; } return string.Empty; } }

        public string LicenseHashRegistryLocation { get { if (_licenseHashRegistryLocation != null) { return _licenseHashRegistryLocation; } return string.Empty; } }


        public string AlternateRegistryLocation { get { if (_alternateRegistryLocation != null) { return _alternateRegistryLocation; } return string.Empty; } }

        public string AlternateLicenseRegistryRoot { get { if (_alternateLicenseRegistryRoot != null) { return _alternateLicenseRegistryRoot; } return string.Empty; } }

        public string AlternateLicenseRegistryLocation { get { if (_alternateLicenseRegistryLocation != null) { return _alternateLicenseRegistryLocation; } return string.Empty; } }

        public string AlternateLicenseHashRegistryLocation { get { if (_alternateLicenseHashRegistryLocation != null) { return _alternateLicenseHashRegistryLocation; } return string.Empty; } }

        /// <summary>
        /// The license server is installed and the license registry location exists (not necessarily read access)
        /// </summary>
        public bool IsInstalled { get; internal set; }

        public string IsInstalledString { get { return ((IsInstalled) ? "Yes" : "No"); } }

        /// <summary>
        /// Has appropriate registry permissions to read/write retistry and manipulate License Files
        /// </summary>
        public bool HasRequiredRegistryPermissions { get; internal set; }
        
        /// <summary>
        /// Has a valid license installed (matching DNS address and Expiration date)
        /// </summary>
        public bool IsLicensed { get { return (HasLicenseInstalled && !License.HasExpired); } }

        public string IsLicensedString { get { return ((IsLicensed) ? "Yes" : "No"); } }

        /// <summary>
        /// Has a valid license
        /// </summary>
        public bool HasLicenseInstalled { get; internal set; }

        public string HasLicenseInstalledString { get { return ((HasLicenseInstalled) ? "Yes" : "No"); } }

        /// <summary>
        /// Licenses to this product registered on this server
        /// </summary>
        public List<License> AssociatedLicenses { get; internal set; }

        /// <summary>
        /// Marked true if this product has a registered license attached to it
        /// </summary>
        public bool HasAssociatedLicenses { get { return (AssociatedLicenses != null && AssociatedLicenses.Count > 0); } }

        /// <summary>
        /// Non-Expired server-wide licenses that can be attached to this product
        /// </summary>
        public List<License> AvailableLicenses { get; internal set; }

        /// <summary>
        /// Marked true if an available (and compatible) license for this product is found in the master license
        /// </summary>
        public bool HasAvailableLicenses { get { return (AvailableLicenses != null && AvailableLicenses.Count > 0); } }

        /// <summary>
        /// Is this product currently running on the current server (uses .NET Process class)
        /// </summary>
        public bool IsRunning { get; internal set; }

        public string IsRunningString { get { return (IsRunning) ? "Yes" : "No"; } }

        public InstalledLicense License { get; internal set; }

        /// <summary>
        /// Id of the product at the licensing service
        /// </summary>
        public string Uuid { get; internal set; }

        public InstallState InstallState { get; internal set; }

        /// <summary>
        /// The license the product uses now, or null
        /// </summary>
        public License ProductActiveLicense { get; internal set; }

        public string ProductPoolId { get; internal set; }

        public string ProductPoolName { get; internal set; }

        public bool ProductPoolIsSubscribed { get; internal set; }

        public bool ProductPoolIsLeaving { get; internal set; }

        public ProductPermission ProductPermission { get; internal set; }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Product(string name, string fullName, string version, string description, string imageSource,
                       string registryLocation)
        {
            _name = name;
            _fullName = fullName;
            _version = version;
            _description = description;
            _imageSource = imageSource;
            _registryLocation = registryLocation;
        }

        /// <summary>
        /// A product as the licensing service describes it
        /// </summary>
        public Product(IDictionary values)
        {
            _name = Read(values, "name");
            _fullName = Read(values, "full_name");
            _version = Read(values, "version");
            _description = Read(values, "description");
            Uuid = Read(values, "uuid");
            InstallState = (InstallState)Enum.Parse(typeof(InstallState), Read(values, "install_state") ?? "NotInstalled", true);
            string activeLicense = Read(values, "active_license_uuid");
            ProductActiveLicense = activeLicense != null ? new License { Uuid = activeLicense } : null;
            ProductPoolId = Read(values, "pool_id") ?? "00000000-0000-0000-0000-000000000000";
            ProductPoolName = Read(values, "pool_name");
            ProductPoolIsSubscribed = Convert.ToBoolean(Read(values, "pool_is_subscribed") ?? "false");
            ProductPoolIsLeaving = Convert.ToBoolean(Read(values, "pool_is_leaving") ?? "false");
            ProductPermission = (ProductPermission)Enum.Parse(typeof(ProductPermission), Read(values, "permission") ?? "Disabled", true);
        }

        private static string Read(IDictionary values, string key)
        {
            return values.Contains(key) && values[key] != null ? Convert.ToString(values[key]) : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckRegistryPermissions() { return true; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool HasMatchingPool(List<LicensePool> licensePools) { return true; }

        #region IEquatable members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(Product other) { return true; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj) { return true; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode() { return 0; }

        #endregion

        #region Overloaded Operators

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(Product lhs, Product rhs) { return true; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(Product lhs, Product rhs) { return true; }

        #endregion
    }
}
