namespace LicenseServices.Tests
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Xunit;

    /// <summary>
    /// Each job of the provider, started as the program starts it, against the licensing service's stand-in, which refuses.
    /// </summary>
    public class LicenseServiceProviderTests
    {
        private static readonly Product Designer = new Product("Designer", "Designer FP1", "1.0", "The designer", null, null);

        private static LicenseServiceProvider Provider
        {
            get { return ProgramOutput.Provider; }
        }

        /// <summary>Asserts that the request reached the service, that its refusal was reported, and each line of the job.</summary>
        private static string AssertRefused(int mark, string request, params string[] lines)
        {
            string refusal = "Message - The license server refused the request '" + request + "'.";
            List<string> expected = new List<string>(lines) { refusal };
            string written = ProgramOutput.WaitFor(mark, expected.ToArray());

            Assert.Contains("Error Category - UserAuthentication", written);
            expected.ForEach(line => Assert.Contains(line, written));
            return written;
        }

        [Fact]
        public void AuthenticateReportsTheRefusedLogonInTheSessionLog()
        {
            int mark = ProgramOutput.Mark();
            Provider.Authenticate("user", "secret");
            AssertRefused(mark, "Logon", "ApplicationEvent Alert: Logged on host: '", "' has failed - wrong user-id or password.");
        }

        [Fact]
        public void LogoutAndDeclineTermsOfServiceReportTheRefusedLogoff()
        {
            int mark = ProgramOutput.Mark();
            Provider.Logout();
            AssertRefused(mark, "Logoff", "' has failed - Session-Logger connection lost.");

            mark = ProgramOutput.Mark();
            Provider.DeclineTermsOfService();
            AssertRefused(mark, "Logoff", "' has failed - Session-Logger connection lost.");
        }

        [Fact]
        public void ViewTermsOfServiceReportsItsFailure()
        {
            int mark = ProgramOutput.Mark();
            Provider.ViewTermsOfService();
            AssertRefused(mark, "ViewTermsOfService", "ApplicationEvent Error: ViewTermsOfService on host: '");
        }

        [Fact]
        public void AcceptTermsOfServiceReportsItsFailure()
        {
            int mark = ProgramOutput.Mark();
            Provider.AcceptTermsOfService();
            AssertRefused(mark, "AcceptTermsOfService", "ApplicationEvent Error: AcceptTermsOfService on host: '");
        }

        [Fact]
        public void FinishViewTermsOfServiceRaisesTheChangeWithTheProvidersTerms()
        {
            TermsOfServiceChangedEventArgs raised = null;
            TermsOfServiceChangedEventHandler handler = (sender, e) => raised = e;
            Provider.NewTermsOfService = true;
            Provider.NewTermsOfServiceText = "New terms";
            Provider.TermsOfServiceChanged += handler;

            Provider.FinishViewTermsOfService();
            Provider.TermsOfServiceChanged -= handler;

            Assert.True(raised.NewTermsOfService);
            Assert.Equal("New terms", raised.NewTermsOfServiceText);
        }

        [Fact]
        public void RefreshListsTheLicensesOfThisHost()
        {
            int mark = ProgramOutput.Mark();
            Provider.Refresh();
            string written = AssertRefused(mark, "ListLicenses", "Listed all licenses for all products on host: '");
            Assert.DoesNotContain("Listed all licenses for all products on host: ''", written);
        }

        [Fact]
        public void InstallLicenseReportsItsFailureForTheProduct()
        {
            int mark = ProgramOutput.Mark();
            Provider.InstallLicense(Designer, "FEATURE designer");
            AssertRefused(mark, "InstallLicense", "ApplicationEvent Alert: Install of license failed for product: 'Designer'.");
        }

        [Fact]
        public void UninstallLicenseReportsItsFailureForTheProduct()
        {
            int mark = ProgramOutput.Mark();
            Provider.UninstallLicense(Designer);
            AssertRefused(mark, "UninstallLicense", "ApplicationEvent Alert: Uninstall of license failed for product: 'Designer'.");
        }

        [Fact]
        public void CheckoutLicenseReportsThatItWasUnable()
        {
            int mark = ProgramOutput.Mark();
            Provider.CheckoutLicense("license-1", Designer);
            AssertRefused(mark, "Checkout", "ApplicationEvent Pending: Unable to checkout license for product: 'Designer'");
        }

        [Fact]
        public void ReturnLicenseReportsThatItWasUnable()
        {
            int mark = ProgramOutput.Mark();
            Provider.ReturnLicense("license-1", Designer, true);
            AssertRefused(mark, "CheckIn", "ApplicationEvent Pending: Unable to check in license for product: 'Designer'");
        }

        [Fact]
        public void ListPoolsAsksTheService()
        {
            int mark = ProgramOutput.Mark();
            Provider.ListPools();
            AssertRefused(mark, "ListPools", "Listed license pools for host: '");
        }

        [Fact]
        public void JoinPoolSendsThePoolKey()
        {
            int mark = ProgramOutput.Mark();
            Provider.JoinPool("pool-key");
            AssertRefused(mark, "JoinPool", "Joined pool: 'pool-key' for host: '");
        }

        [Fact]
        public void LeavePoolSendsThePool()
        {
            int mark = ProgramOutput.Mark();
            Provider.LeavePool("pool-1");
            AssertRefused(mark, "LeavePool", "Left pool: 'pool-1' for host: '");
        }

        [Fact]
        public void NamePoolSendsThePool()
        {
            int mark = ProgramOutput.Mark();
            Provider.NamePool("pool-1", "Design team");
            AssertRefused(mark, "NamePool", "Named pool: 'pool-1' for host: '");
        }

        [Fact]
        public void NewPoolKeySendsThePool()
        {
            int mark = ProgramOutput.Mark();
            Provider.NewPoolKey("pool-1");
            AssertRefused(mark, "NewPoolKey", "Named pool key: 'pool-1' for host: '");
        }

        [Fact]
        public void ApproveDenyAndRemoveUserSendThePool()
        {
            List<string> users = new List<string> { "user-1" };

            int mark = ProgramOutput.Mark();
            Provider.ApproveUser("pool-1", users);
            AssertRefused(mark, "ApproveUser", "Approved users for pool: 'pool-1' for host: '");

            mark = ProgramOutput.Mark();
            Provider.DenyUser("pool-1", users);
            AssertRefused(mark, "DenyUser", "Denied users for pool: 'pool-1' for host: '");

            mark = ProgramOutput.Mark();
            Provider.RemoveUser("pool-1", users);
            AssertRefused(mark, "RemoveUser", "Removed users for pool: 'pool-1' for host: '");
        }

        [Fact]
        public void SetPoolOptsAsksForThePoolsOptions()
        {
            int mark = ProgramOutput.Mark();
            Provider.SetPoolOpts("pool-1", "30");
            AssertRefused(mark, "SetPoolOpts", "Set pool options for pool: 'pool-1' for host: '");
        }

        [Fact]
        public void ImportLicensesSendsThePool()
        {
            int mark = ProgramOutput.Mark();
            Provider.ImportLicenses("pool-1", new List<string> { "9b2e4f7a-0c1d-4e5f-8a9b-0c1d2e3f4a5b" });
            AssertRefused(mark, "ImportLicenses", "Imported licenses into pool: 'pool-1' for host: '");
        }

        [Fact]
        public void ANetworkChangeOfAllPropertiesReachesTheHousekeeping()
        {
            int calls = 0;
            PropertyChangedWeakEventListener listener = new PropertyChangedWeakEventListener(Provider, "IsNetworkAvailable", (sender, e) => calls++);

            // An empty or null name means that all properties changed: the manager hands it to every listener, which must handle it.
            Assert.True(listener.ReceiveWeakEvent(typeof(PropertyChangedEventManager), ConnectionController.Instance, new PropertyChangedEventArgs(string.Empty)));
            Assert.True(listener.ReceiveWeakEvent(typeof(PropertyChangedEventManager), ConnectionController.Instance, new PropertyChangedEventArgs(null)));
            Assert.Equal(2, calls);
        }

        [Fact]
        public void ARefusalRequeuesALogonAndCachesTheRestOfTheQueue()
        {
            int mark = ProgramOutput.Mark();
            Provider.JoinPool("first-key");
            Provider.LeavePool("waiting-pool");

            string written = AssertRefused(mark, "JoinPool", "Queuing SessionContextError request ...", "Cached 'Logon' request", "Cached 'LeavePool' request");
            Assert.DoesNotContain("Left pool: 'waiting-pool'", written);
        }
    }
}
