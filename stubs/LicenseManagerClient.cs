// Stand-in for the licensing service's client library (not the real one). The license server is not here:
// this stand-in refuses every request, grants, stores and lists nothing, whatever it is given.
namespace LicenseClient
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// The client of the licensing service: one method a request.
    /// </summary>
    public class LicenseManagerClient
    {
        /// <summary>
        /// Gets the record of the requests sent.
        /// </summary>
        public RequestRecord RequestRecord { get; } = new RequestRecord();

        public MessageResponse Revalidate() { return this.Refuse("Revalidate"); }

        public MessageResponse AppendLicense(string content, string productId) { return this.Refuse("InstallLicense"); }

        public MessageResponse RemoveLicense(string licenseUuid) { return this.Refuse("UninstallLicense"); }

        public MessageResponse GetAuthorizedLicenses(string hostUuid)
        {
            this.RequestRecord.HostUuid = hostUuid;
            return this.Refuse("ListLicenses");
        }

        public MessageResponse ListLicenseImports() { return this.Refuse("ListLicenseImports"); }

        public MessageResponse ImportLicenses(string poolId, List<string> licenseUuids) { return this.Refuse("ImportLicenses"); }

        public MessageResponse Checkout(string licenseUuid, string productId) { return this.Refuse("Checkout"); }

        public MessageResponse Checkin(string licenseUuid, string productId, bool checkProductInstallation) { return this.Refuse("CheckIn"); }

        public MessageResponse CheckinLicenses() { return this.Refuse("CheckinLicenses"); }

        public MessageResponse Authenticate(string user, string password) { return this.Refuse("Logon"); }

        public MessageResponse Deauthenticate() { return this.Refuse("Logoff"); }

        public MessageResponse Tos() { return this.Refuse("ViewTermsOfService"); }

        public MessageResponse TosAccept() { return this.Refuse("AcceptTermsOfService"); }

        public MessageResponse ListPools() { return this.Refuse("ListPools"); }

        public MessageResponse ApproveUser(string poolId, List<string> userIds) { return this.Refuse("ApproveUser"); }

        public MessageResponse DenyUser(string poolId, List<string> userIds) { return this.Refuse("DenyUser"); }

        public MessageResponse RemoveUser(string poolId, List<string> userIds) { return this.Refuse("RemoveUser"); }

        public MessageResponse SetPoolName(string poolId, string poolName) { return this.Refuse("NamePool"); }

        public MessageResponse NewPoolKey(string poolId) { return this.Refuse("NewPoolKey"); }

        public MessageResponse Subscribe(string searchKey) { return this.Refuse("JoinPool"); }

        public MessageResponse Unsubscribe(string poolId) { return this.Refuse("LeavePool"); }

        public MessageResponse SetPoolOpts(string poolId, IDictionary options) { return this.Refuse("SetPoolOpts"); }

        /// <summary>
        /// Asks for a pool's administration options: refused, with none.
        /// </summary>
        /// <param name="poolId">The pool id.</param>
        /// <returns>The refusal.</returns>
        public AdminGetResponse GetAdmin(string poolId)
        {
            AdminGetResponse response = new AdminGetResponse(MessageResponseStatus.Error, new Hashtable());
            FillRefusal(response, "SetPoolOpts");
            return response;
        }

        /// <summary>
        /// Answers a request with the license server's refusal.
        /// </summary>
        /// <param name="request">The request's name.</param>
        /// <returns>The refusal.</returns>
        private MessageResponse Refuse(string request)
        {
            MessageResponse response = new MessageResponse(MessageResponseStatus.Error);
            FillRefusal(response, request);
            return response;
        }

        /// <summary>
        /// Writes the license server's refusal into an answer.
        /// </summary>
        /// <param name="response">The answer.</param>
        /// <param name="request">The request's name.</param>
        private static void FillRefusal(MessageResponse response, string request)
        {
            response.SetValue("request", request);
            response.SetValue("status", RequestStatus.Refused);
            response.SetValue("category", ErrorCategory.UserAuthentication);
            response.SetValue("message", "The license server refused the request '" + request + "'.");
        }
    }

    /// <summary>
    /// What the client last sent.
    /// </summary>
    public class RequestRecord
    {
        /// <summary>
        /// Gets the host of the last request that named one.
        /// </summary>
        public string HostUuid { get; internal set; }
    }
}
