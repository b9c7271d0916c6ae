// Stand-in for the licensing service's client library (not the real one): the session and licensing contexts it keeps.
namespace LicenseClient
{
    using System;

    /// <summary>
    /// The authentication of this program's user with the licensing service.
    /// </summary>
    public static class AuthenticationContext
    {
        /// <summary>
        /// Gets the current session.
        /// </summary>
        public static AuthenticationSession CurrentAuthenticationContext { get; private set; } = new AuthenticationSession();

        /// <summary>
        /// Forgets the current session: a new, empty one takes its place.
        /// </summary>
        public static void Clear()
        {
            CurrentAuthenticationContext = new AuthenticationSession();
        }
    }

    /// <summary>
    /// A user's session with the licensing service.
    /// </summary>
    public class AuthenticationSession
    {
        /// <summary>Gets the user of the session.</summary>
        public string UserId { get; internal set; }

        /// <summary>Gets the user's password.</summary>
        public string Password { get; internal set; }

        /// <summary>Gets or sets a value indicating whether the user accepted the terms of service.</summary>
        public bool TermsOfServiceAccepted { get; set; }

        /// <summary>
        /// Forgets the user of the session.
        /// </summary>
        /// <returns>What became of the session.</returns>
        public string Clear()
        {
            string message = this.UserId == null ? "No user was logged on." : String.Format("'{0}' is logged off.", this.UserId);
            this.UserId = null;
            this.Password = null;
            this.TermsOfServiceAccepted = false;
            return message;
        }
    }

    /// <summary>
    /// The licensing state of this program's session.
    /// </summary>
    public class LicensingContext
    {
        /// <summary>Gets the current licensing context.</summary>
        public static LicensingContext CurrentLicensingContext { get; } = new LicensingContext();

        /// <summary>Gets or sets the key of the session.</summary>
        public string SessionKey { get; set; }

        /// <summary>Gets or sets a value indicating whether the session log is on.</summary>
        public bool SessionLogEnabled { get; set; }
    }

    /// <summary>
    /// A license that the service authorized for a host.
    /// </summary>
    public class LicenseInfo
    {
        /// <summary>Gets the license's id.</summary>
        public string Uuid { get; internal set; }

        /// <summary>Gets the product that the license is for, as the values that make it.</summary>
        public System.Collections.IDictionary Product { get; internal set; }
    }

    /// <summary>
    /// The licensing software behind the service.
    /// </summary>
    public static class FlexVersionInfo
    {
        /// <summary>The vendor of the licensing software.</summary>
        public const string LicensingVendorName = "FlexLM";
    }
}
