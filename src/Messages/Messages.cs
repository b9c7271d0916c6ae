namespace LicenseServices.LicenseManager.Messages
{
    using System.Collections.Generic;
    using ActivationFramework;

    /// <summary>Sets the session key to the request's id.</summary>
    public class PermuteSessionKey : ClientOptions
    {
        public PermuteSessionKey(string guid)
        {
            this.RequestGuid = guid;
        }
    }

    /// <summary>Lists the products known to the service.</summary>
    public class ListProducts : ClientOptions
    {
    }

    /// <summary>Lists the licenses authorized for this host.</summary>
    public class ListLicenses : ClientOptions
    {
        public ListLicenses(bool includeExpired, bool includePending)
        {
            this.Message["include_expired"] = includeExpired;
            this.Message["include_pending"] = includePending;
        }
    }

    /// <summary>Lists the license imports of this host.</summary>
    public class ListLicenseImports : ClientOptions
    {
    }

    /// <summary>Imports licenses into a pool.</summary>
    public class ImportLicenses : ClientOptions
    {
        public ImportLicenses(string poolId, List<string> uuids)
        {
            this.Message["pool_id"] = poolId;
            this.Message["license_uuids"] = uuids;
        }
    }

    /// <summary>Installs a license for a product.</summary>
    public class InstallLicense : ClientOptions
    {
        public InstallLicense(Product product, string licenseContents)
            : base(null, product.Uuid, product.Name)
        {
            this.Message["content"] = licenseContents;
        }
    }

    /// <summary>Uninstalls the active license of a product.</summary>
    public class UninstallLicense : ClientOptions
    {
        public UninstallLicense(Product product)
            : base(null, product.Uuid, product.Name)
        {
            this.Message["license_uuid"] = product.ProductActiveLicense != null ? product.ProductActiveLicense.Uuid : null;
        }
    }

    /// <summary>Checks a license out for a product.</summary>
    public class Checkout : ClientOptions
    {
        public Checkout(string uuid, Product product)
            : base(null, product.Uuid, product.Name)
        {
            this.Message["license_uuid"] = uuid;
        }
    }

    /// <summary>Checks a product's license in.</summary>
    public class CheckIn : ClientOptions
    {
        public CheckIn(string uuid, Product product)
            : base(null, product.Uuid, product.Name)
        {
            this.Message["license_uuid"] = uuid;
            this.NumArguments = 2;
        }

        public CheckIn(string uuid, Product product, bool checkProductInstallation)
            : this(uuid, product)
        {
            this.CheckProductInstallation = checkProductInstallation;
            this.NumArguments = 3;
        }

        /// <summary>Gets the number of arguments the request was made with.</summary>
        public int NumArguments { get; private set; }

        /// <summary>Gets a value indicating whether the product's installation is looked for.</summary>
        public bool CheckProductInstallation { get; private set; }
    }

    /// <summary>Checks all licenses of this host in.</summary>
    public class CheckinLicenses : ClientOptions
    {
    }

    /// <summary>Revalidates the licenses of this host.</summary>
    public class Revalidate : ClientOptions
    {
    }

    /// <summary>Logs a user on.</summary>
    public class Logon : ClientOptions
    {
        public Logon(string user, string password)
        {
            this.Message["user"] = user;
            this.Message["password"] = password;
        }
    }

    /// <summary>Logs the user off.</summary>
    public class Logoff : ClientOptions
    {
    }

    /// <summary>Asks for the terms of service.</summary>
    public class ViewTermsOfService : ClientOptions
    {
    }

    /// <summary>Accepts the terms of service.</summary>
    public class AcceptTermsOfService : ClientOptions
    {
    }

    /// <summary>Lists the license pools.</summary>
    public class ListPools : ClientOptions
    {
    }

    /// <summary>Joins a pool by its key.</summary>
    public class JoinPool : ClientOptions
    {
        public JoinPool(string poolKey)
        {
            this.Message["search_key"] = poolKey;
        }
    }

    /// <summary>A request about one pool.</summary>
    public abstract class PoolRequest : ClientOptions
    {
        protected PoolRequest(string poolId)
        {
            this.Message["pool_id"] = poolId;
        }
    }

    /// <summary>Leaves a pool.</summary>
    public class LeavePool : PoolRequest
    {
        public LeavePool(string poolId)
            : base(poolId)
        {
        }
    }

    /// <summary>Makes a new key for a pool.</summary>
    public class NewPoolKey : PoolRequest
    {
        public NewPoolKey(string poolId)
            : base(poolId)
        {
        }
    }

    /// <summary>Renames a pool.</summary>
    public class NamePool : PoolRequest
    {
        public NamePool(string poolId, string poolName)
            : base(poolId)
        {
            this.Message["pool_name"] = poolName;
        }
    }

    /// <summary>Sets the options of a pool.</summary>
    public class SetPoolOpts : PoolRequest
    {
        public SetPoolOpts(string poolId, string expirationDelta)
            : base(poolId)
        {
            this.Message["expiration_delta"] = expirationDelta;
        }
    }

    /// <summary>A request about users of a pool.</summary>
    public abstract class PoolUsersRequest : PoolRequest
    {
        protected PoolUsersRequest(string poolId, List<string> userIds)
            : base(poolId)
        {
            this.Message["user_ids"] = userIds;
        }
    }

    /// <summary>Approves users of a pool.</summary>
    public class ApproveUser : PoolUsersRequest
    {
        public ApproveUser(string poolId, List<string> userIds)
            : base(poolId, userIds)
        {
        }
    }

    /// <summary>Denies users of a pool.</summary>
    public class DenyUser : PoolUsersRequest
    {
        public DenyUser(string poolId, List<string> userIds)
            : base(poolId, userIds)
        {
        }
    }

    /// <summary>Removes users from a pool.</summary>
    public class RemoveUser : PoolUsersRequest
    {
        public RemoveUser(string poolId, List<string> userIds)
            : base(poolId, userIds)
        {
        }
    }
}
