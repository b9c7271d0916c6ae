namespace LicenseServices
{
    /// <summary>
    /// A license pool.
    /// </summary>
    public class LicensePool
    {
        /// <summary>Gets or sets the pool's id.</summary>
        public string Id { get; set; }

        /// <summary>Gets or sets the pool's name.</summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// The role of this host's user in a pool.
    /// </summary>
    public enum LicensePoolRole
    {
        None,
        Member,
        Administrator
    }

    /// <summary>
    /// The options of a pool.
    /// </summary>
    public class LicensePoolOptions
    {
    }

    /// <summary>
    /// A pool as this host's user may administer it.
    /// </summary>
    public class InterfaceInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InterfaceInformation"/> class.
        /// </summary>
        /// <param name="id">The pool's id.</param>
        /// <param name="name">The pool's name.</param>
        /// <param name="isSubscribed">Whether the host is subscribed to the pool.</param>
        /// <param name="validPoolMemberships">Whether the host's membership of the pool is valid.</param>
        /// <param name="isAdministrator">Whether the user administers the pool.</param>
        /// <param name="isMember">Whether the user is a member of the pool.</param>
        /// <param name="options">The pool's options.</param>
        public InterfaceInformation(string id, string name, bool isSubscribed, bool validPoolMemberships, bool isAdministrator, bool isMember, LicensePoolOptions options)
        {
            this.Id = id;
            this.Name = name;
            this.IsSubscribed = isSubscribed;
            this.ValidPoolMemberships = validPoolMemberships;
            this.Role = isAdministrator ? LicensePoolRole.Administrator : (isMember ? LicensePoolRole.Member : LicensePoolRole.None);
            this.Options = options;
        }

        /// <summary>Gets the pool's id.</summary>
        public string Id { get; private set; }

        /// <summary>Gets the pool's name.</summary>
        public string Name { get; private set; }

        /// <summary>Gets a value indicating whether the host is subscribed to the pool.</summary>
        public bool IsSubscribed { get; private set; }

        /// <summary>Gets a value indicating whether the host's membership of the pool is valid.</summary>
        public bool ValidPoolMemberships { get; private set; }

        /// <summary>Gets the user's role in the pool.</summary>
        public LicensePoolRole Role { get; private set; }

        /// <summary>Gets the pool's options.</summary>
        public LicensePoolOptions Options { get; private set; }
    }

    /// <summary>
    /// The administration of a pool.
    /// </summary>
    public class LicensePoolAdministrationInterface
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicensePoolAdministrationInterface"/> class.
        /// </summary>
        /// <param name="interfaceInformation">The pool as the user may administer it.</param>
        public LicensePoolAdministrationInterface(InterfaceInformation interfaceInformation)
        {
            this.InterfaceInformation = interfaceInformation;
        }

        /// <summary>Gets the pool as the user may administer it.</summary>
        public InterfaceInformation InterfaceInformation { get; private set; }
    }
}
