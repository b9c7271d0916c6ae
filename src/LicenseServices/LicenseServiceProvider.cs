/*
 * Queues licensing requests and runs them one at a time against the connection controller's
 * license manager client, folding each response back into cached products, pools, import statuses,
 * administration interfaces and terms-of-service state and raising events. Public methods only
 * append LicenseManager.Messages objects to the queue; each license data timer tick dequeues one
 * under requestLock and starts the BackgroundWorker when isBackgroundWorkerRunning is clear.
 * DoWork picks the client call by message type; RunWorkerCompleted dispatches on the response's
 * "request" string, or on failure reacts by error category. Initialize must run first, since it
 * supplies the session logger the timer reads.
 */
namespace LicenseServices
{
    using System;
    using System.Timers;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using LicenseClient;
    using Eventing;
    using HardwareIdentification;
    using ActivationFramework;
    using LicenseServices.NetworkInterfaces;

    /// <summary>
    /// Provides the license, pending license, product and term of service information.
    /// </summary>
    public class LicenseServiceProvider : INotifyPropertyChanged
    {
        #region fields

        /// <summary>
        /// Background worker access.
        /// </summary>
        private BackgroundWorker backgroundWorker;

        /// <summary>
        /// The animation update timer.
        /// </summary>
        private Timer animationUpdateTimer;

        /// <summary>
        /// The license data update timer.
        /// </summary>
        private Timer licenseDataUpdateTimer;

        /// <summary>
        /// ISessionLogger instance.
        /// </summary>
        private ISessionLogger logger;

        /// <summary>
        /// Request queue.
        /// </summary>
        private Queue<ClientOptions> requests;

        /// <summary>
        /// The request lock.
        /// </summary>
        private object requestLock;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is background worker running.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is background worker running; otherwise, <c>false</c>.
        /// </value>
        private bool isBackgroundWorkerRunning;

        /// <summary>
        /// Connection controller instance.
        /// </summary>
        private ConnectionController connectionController;

        /// <summary>
        /// The session token handler.
        /// </summary>
        private ChangeHandler sessionToken;

        /// <summary>
        /// The session log view instance.
        /// </summary>
        private ISessionLogView sessionLogView;

        /// <summary>
        /// The license pools.
        /// </summary>
        private List<LicensePool> licensePools;

        /// <summary>
        /// The administratin interaces.
        /// </summary>
        private List<LicensePoolAdministrationInterface> administratinInteaces;

        /// <summary>
        /// The license import statuses.
        /// </summary>
        private List<LicenseImportStatus> licenseImportStatuses;

        /// <summary>
        /// The number of pending license imports.
        /// </summary>
        private int numPendingLicenseImports;

        /// <summary>
        /// The products.
        /// </summary>
        private List<Product> products;

        /// <summary>
        /// The authentication error message.
        /// </summary>
        private string authenticationErrorMessage;

        /// <summary>
        /// The new terms of service message.
        /// </summary>
        private string newTermsOfServiceText;

        /// <summary>
        /// The new terms of service value.
        /// </summary>
        private bool newTermsOfService;

        /// <summary>
        /// The host identification.
        /// </summary>
        private NetworkInterfaceScanner hostInfo;

        /// <summary>
        /// The nics.
        /// </summary>
        private List<NetworkInterfaceInformation> nics;

        /// <summary>
        /// The mac address.
        /// </summary>
        private string macAddress;

        #endregion

        #region properties

        /// <summary>
        /// Gets the session token handler.
        /// </summary>
        /// <returns>The session token handler.</returns>
        internal ChangeHandler GetSessionToken()
        {
            return this.sessionToken;
        }

        /// <summary>
        /// Sets the session token handler.
        /// </summary>
        /// <param name="value">The session token handler.</param>
        internal void SetSessionToken(ChangeHandler value)
        {
            this.sessionToken = value;
        }

        /// <summary>
        /// Gets or sets the license pools.
        /// </summary>
        /// <value>The license pools.</value>
        public List<LicensePool> LicensePools
        {
            // Readers get the live list itself, not a copy. PoolList replaces it with the "pools"
            // list of each successful ListPools response and HandleResetEvent sets it to null, so
            // consumers must expect null before the first pool listing and after a session reset.
            get
            {
                return this.licensePools;
            }

            internal set
            {
                this.licensePools = value;
            }
        }

        /// <summary>
        /// Gets the administration interfaces.
        /// </summary>
        /// <value>The administration interfaces.</value>
        public List<LicensePoolAdministrationInterface> AdministrationInterfaces
        {
            // Two code paths write this list: ProcessListLicenses leaves it holding at most one
            // interface built from the first pool-bearing product, while ProcessListLicenseImports
            // replaces it with one entry per "administration_interfaces" item. ListLicenses queues
            // both requests in that order, so after a normal refresh the import response's
            // interfaces are the ones left here. HandleResetEvent sets it to null.
            get
            {
                return this.administratinInteaces;
            }

            internal set
            {
                this.administratinInteaces = value;
            }
        }

        public LicensePoolAdministrationInterface PoolAdministrationInterface
        {
            // Returns the first administration interface, or null when the list is null or empty;
            // later entries added by ProcessListLicenseImports are never returned here. For
            // example, with interfaces [A, B] the result is A, and after HandleResetEvent the
            // result is null.
            get
            {
                LicensePoolAdministrationInterface ifaces = null;

                if (this.AdministrationInterfaces != null && this.AdministrationInterfaces.Count > 0)
                      ifaces = this.AdministrationInterfaces[0];

                return ifaces;
            }
        }

        public bool HasValidPoolMemberships
        {
            // Null and empty lists both give false without touching InterfaceInformation;
            // otherwise only the first interface's ValidPoolMemberships flag decides, so a
            // membership flag on a second interface is not consulted.
            get
            {
                if (this.AdministrationInterfaces == null)
                    return false;

                if (this.AdministrationInterfaces.Count == 0)
                    return false;

                return this.AdministrationInterfaces[0].InterfaceInformation.ValidPoolMemberships;
            }
        }

        /// <summary>
        /// Gets or sets the license import statuses.
        /// </summary>
        /// <value>The license import statuses.</value>
        public List<LicenseImportStatus> LicenseImportStatuses
        {
            get
            {
                return this.licenseImportStatuses;
            }

            internal set
            {
                this.licenseImportStatuses = value;
            }
        }

        /// <summary>
        /// Gets or sets the num pending license imports.
        /// </summary>
        /// <value>The num pending license imports.</value>
        public int NumPendingLicenseImports
        {
            get
            {
                // ProcessListLicenseImports recomputes this on every successful ListLicenseImports
                // response as the number of statuses in the Pending state, resetting it to 0
                // first, so a response without a "license_imports" list leaves it at 0.
                // HandleResetEvent also sets it to 0.
                return this.numPendingLicenseImports;
            }

            internal set
            {
                this.numPendingLicenseImports = value;
            }
        }

        /// <summary>
        /// Gets or sets the products.
        /// </summary>
        /// <value>The products.</value>
        public List<Product> Products
        {
            get
            {
                // Replaced wholesale by ProcessListLicenses from each ListLicenses response and
                // set to null by HandleResetEvent. Many handlers look products up here by Uuid and
                // change InstallState on the cached objects, so those changes last only until the
                // next ListLicenses response replaces the list.
                return this.products;
            }

            internal set
            {
                this.products = value;
            }
        }

        /// <summary>
        /// Gets the authentication error message.
        /// </summary>
        /// <value>The authentication error message.</value>
        public string AuthenticationErrorMessage
        {
            get
            {
                return this.authenticationErrorMessage;
            }
        }

        /// <summary>
        /// Gets or sets the new terms of service.
        /// </summary>
        /// <value>The new terms of service.</value>
        public bool NewTermsOfService
        {
            get
            {
                // ShowTos sets this to true when the server's terms are fetched and AcceptedTos
                // sets it back to false; FinishViewTermsOfService reads it, together with
                // NewTermsOfServiceText, to build the TermsOfServiceChanged arguments.
                return this.newTermsOfService;
            }

            set
            {
                this.newTermsOfService = value;
            }
        }

        /// <summary>
        /// Gets or sets the new terms of service text.
        /// </summary>
        /// <value>The new terms of service text.</value>
        public string NewTermsOfServiceText
        {
            get
            {
                // Holds the terms text of the last ViewTermsOfService response, already decoded
                // from base64 when the response declared that encoding.
                return this.newTermsOfServiceText;
            }

            set
            {
                this.newTermsOfServiceText = value;
            }
        }

        /// <summary>
        /// Gets the nics.
        /// </summary>
        /// <value>The nics.</value>
        public List<NetworkInterfaceInformation> Nics
        {
            get
            {
                // Set only from the "nics" list of a ListLicenses response, so it is null until
                // the first such response has been processed.
                return this.nics;
            }
        }

        /// <summary>
        /// Gets or sets the mac address.
        /// </summary>
        /// <value>The mac address.</value>
        public string MacAddress
        {
            get
            {
                // ProcessListLicenses copies the first NIC's address here when the Nics list is
                // non-empty; with a null or empty list the previous value stays.
                return this.macAddress;
            }

            set
            {
                this.macAddress = value;
            }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Occurs when [property changed].
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// On the property changed event.
        /// </summary>
        /// <param name="info">The info.</param>
        protected void OnPropertyChanged(string info)
        {
            // Raises PropertyChanged with the given property name, and does nothing when no
            // handler is subscribed, since the event field is then null.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// Occurs when [authentication].
        /// </summary>
        public event AuthenticationEventHandler Authentication;

        /// <summary>
        /// On authentication event.
        /// </summary>
        /// <param name="e">The <see cref="LicenseServices.AuthenticationEventArgs"/> instance containing the event data.</param>
        protected void OnAuthentication(AuthenticationEventArgs e)
        {
            if (Authentication != null)
                Authentication(this, e);
        }

        /// <summary>
        /// Occurs when [provide terms of service display].
        /// </summary>
        public event DisplayTermsOfServiceEventHandler DisplayTermsOfService;

        /// <summary>
        /// On provide terms of service display event.
        /// </summary>
        /// <param name="e">The <see cref="LicenseServices.DisplayTermsOfServiceEventArgs"/> instance containing the event data.</param>
        protected void OnDisplayTermsOfService(DisplayTermsOfServiceEventArgs e)
        {
            // Raised by ShowTos after NewTermsOfService and NewTermsOfServiceText are updated, so
            // handlers can read either property as well as the event message.
            if (DisplayTermsOfService != null)
                DisplayTermsOfService(this, e);
        }

        /// <summary>
        /// Occurs when [terms of service changed].
        /// </summary>
        public event TermsOfServiceChangedEventHandler TermsOfServiceChanged;

        /// <summary>
        /// Raises the terms of service changed event.
        /// </summary>
        /// <param name="e">The <see cref="LicenseServices.TermsOfServiceChangedEventArgs"/> instance containing the event data.</param>
        internal void RaiseTermsOfServiceChanged(TermsOfServiceChangedEventArgs e)
        {
            // Internal so other types in the assembly can raise TermsOfServiceChanged; within this
            // class FinishViewTermsOfService is the caller.
            if (TermsOfServiceChanged != null)
                TermsOfServiceChanged(this, e);
        }

        /// <summary>
        /// Occurs when [accepted terms of service].
        /// </summary>
        public event AcceptedTermsOfServiceEventHandler AcceptedTermsOfService;

        /// <summary>
        /// On accepted terms of service.
        /// </summary>
        /// <param name="e">The <see cref="LicenseServices.AcceptedTermsOfServiceEventArgs"/> instance containing the event data.</param>
        protected void OnAcceptedTermsOfService(AcceptedTermsOfServiceEventArgs e)
        {
            // Raised by AcceptedTos once the authentication context records acceptance.
            if (AcceptedTermsOfService != null)
                AcceptedTermsOfService(this, e);
        }

        /// <summary>
        /// Occurs when [logged out].
        /// </summary>
        public event LoggedOutEventHandler LoggedOut;

        /// <summary>
        /// On logged out.
        /// </summary>
        /// <param name="e">The <see cref="LicenseServices.LoggedOutEventArgs"/> instance containing the event data.</param>
        protected void OnLoggedOut(LoggedOutEventArgs e)
        {
            // LoggedOut is raised from several paths: HandleResetEvent, LoggedOff, the
            // network-loss branch of RunWorkerCompleted, and CheckedOutLicense for the InUse and
            // RenewalRequired statuses, so handlers cannot assume a server logoff took place.
            if (LoggedOut != null)
                LoggedOut(this, e);
        }

        /// <summary>
        /// Occurs when [request processed].
        /// </summary>
        public event RequestProcessedEventHandler RequestProcessed;

        /// <summary>
        /// On request processed.
        /// </summary>
        /// <param name="e">The <see cref="LicenseServices.RequestProcessedEventArgs"/> instance containing the event data.</param>
        protected void OnRequestProcessed(RequestProcessedEventArgs e)
        {
            if (RequestProcessed != null)
                RequestProcessed(this, e);
        }

        #endregion

        #region methods

        /// <summary>
        /// Permutes the session key.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        public void PermuteSessionKey(string guid)
        {
            // Nothing is sent here; when the timer later dispatches this request, DoWork writes
            // its RequestGuid into LicensingContext.CurrentLicensingContext.SessionKey before
            // checking the network, and the completion handler logs "Authenticated!" when a
            // successful response names PermuteSessionKey.
            ClientOptions request = new LicenseManager.Messages.PermuteSessionKey(guid);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Does the housekeeping work.
        /// </summary>
        public void DoHousekeepingWork()
        {
            // Revalidation is handed to the thread pool so callers, including timer ticks and
            // response handlers, return at once; several calls in a row queue several independent
            // revalidations, which can overlap.
            System.Threading.ThreadPool.QueueUserWorkItem((wc) => this.LicenseManagerRevalidate());
        }

        private void LicenseManagerRevalidate()
        {
            // Skips revalidation when the controller has no license manager client yet; the
            // Revalidate response is not examined.
            if (null != this.connectionController.LicenseManagerClient)
            {
                Logger.Add(Severity.Debug, EventType.ApplicationEvent, "Executing housekeeping tasks.");
                this.connectionController.LicenseManagerClient.Revalidate();
            }
        }

        /// <summary>
        /// Sets the state of the import license status.
        /// </summary>
        /// <param name="uuid">The UUID.</param>
        /// <param name="state">The state.</param>
        /// <param name="message">The message.</param>
        public void SetImportLicenseStatusState(string uuid, LicenseImportState state, string message)
        {
            // Updates only the first status whose LicenseId equals uuid and stops; an unknown uuid
            // changes nothing. The list must already be populated by a ListLicenseImports
            // response, since a foreach over a null list, as after HandleResetEvent, throws
            // NullReferenceException.
            foreach (LicenseImportStatus stat in this.LicenseImportStatuses)
            {
                if (stat.LicenseId == uuid)
                {
                    stat.State = state;
                    stat.Message = message;
                    break;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseServiceProvider"/> class.
        /// </summary>
        public LicenseServiceProvider()
        {
            // Uses the shared ConnectionController.Instance rather than a controller of its own,
            // so network state, background mode and the restart-confirmation flag read and written
            // here are shared with every other user of that instance.
            this.connectionController = ConnectionController.Instance;
            this.hostInfo = new NetworkInterfaceScanner();
            this.requests = new Queue<ClientOptions>();
            this.requestLock = new object();

            // System.Timers.Timer raises Elapsed on thread-pool threads, here every 150
            // milliseconds from the moment Enabled is set, independently of Initialize.
            this.animationUpdateTimer = new Timer();
            this.animationUpdateTimer.Elapsed += new ElapsedEventHandler(this.AnimationUpdateTimer_Elapsed);
            this.animationUpdateTimer.Interval = 150;
            this.animationUpdateTimer.Enabled = true;

            // Each tick of this timer dispatches at most one queued request, so with five requests
            // queued the last one starts no earlier than the fifth tick of
            // Globals.WindowsCheckinInterval milliseconds. The timer starts here, and its handler
            // reads this.logger, which only Initialize sets, so Initialize should follow
            // construction before the first tick.
            this.licenseDataUpdateTimer = new Timer();
            this.licenseDataUpdateTimer.Elapsed += new ElapsedEventHandler(this.LicenseDataUpdateTimer_Elapsed);
            this.licenseDataUpdateTimer.Interval = Globals.WindowsCheckinInterval;
            this.licenseDataUpdateTimer.Enabled = true;

            // BackgroundWorker.RunWorkerAsync throws InvalidOperationException while the worker is
            // busy, so every start is guarded by isBackgroundWorkerRunning, which is set before
            // RunWorkerAsync and cleared at the top of BackgroundWorker_RunWorkerCompleted.
            this.backgroundWorker = new BackgroundWorker();
            this.backgroundWorker.DoWork += new DoWorkEventHandler(this.BackgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BackgroundWorker_RunWorkerCompleted);
            this.isBackgroundWorkerRunning = false;
        }

        /// <summary>
        /// Rebuilds session state after a reset: queues fresh listings, then clears the
        /// authentication context, the session logger and all cached data, and finally raises
        /// LoggedOut with the message returned by clearing the current authentication context. The
        /// listings are only queued here, so readers see null lists and a zero pending count until
        /// the timer has run each of them and the completion handlers repopulate the properties.
        /// </summary>
        private void HandleResetEvent(object sender)
        {
            Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Session reset detected - creating new session context...");

            SessionContextError.MoveCache();

            // The requests run in queue order, one per timer tick; ListLicenseImports coming after
            // ListLicenses means its administration interfaces replace the ones
            // ProcessListLicenses derives from products.
            ClientOptions request = new LicenseManager.Messages.ListProducts();
            this.requests.Enqueue(request);
            request = new LicenseManager.Messages.ListLicenses(false, false);
            this.requests.Enqueue(request);
            request = new LicenseManager.Messages.ListLicenseImports();
            this.requests.Enqueue(request);
            request = new LicenseManager.Messages.ListPools();
            this.requests.Enqueue(request);
            
            LoggedOutEventArgs eventArgs = new LoggedOutEventArgs();
            AuthenticationContext.Clear();
            this.logger.Clear();

            this.AdministrationInterfaces = null;
            this.Products = null;
            this.LicensePools = null;
            this.LicenseImportStatuses = null;
            this.NumPendingLicenseImports = 0;

            try
            {
                // Only RemotingException is caught, covering both clearing the context and the
                // LoggedOut handlers; any other exception from a handler propagates to whoever
                // invoked HandleResetEvent.
                eventArgs.Message = AuthenticationContext.CurrentAuthenticationContext.Clear();
                this.OnLoggedOut(eventArgs);
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                // The remote connection went away.  There is nothing to do here.
            }
        }

        /// <summary>
        /// Initializes the provider with the session logger and the session log view.
        /// </summary>
        /// <param name="logger">The session logger instance.</param>
        /// <param name="logView">The session log view instance.</param>
        public void Initialize(ISessionLogger logger, ISessionLogView logView)
        {
            // Must be called after construction: it sets the session logger the timer handler
            // reads, publishes the log view through the static SessionLogEntryPage.ProvidedView
            // that DoWork and the response handlers write to, runs the network-status check at
            // once to start housekeeping, and then subscribes OnNetworkStatusChange to later
            // IsNetworkAvailable changes on the shared controller through
            // PropertyChangedEventManager.
            Logger.Add(Severity.Debug, EventType.ApplicationEvent, "LicenseServiceProvider Initialized");

            this.logger = logger;
            this.sessionLogView = logView;
            SessionLogEntryPage.ProvidedView = new SessionLogEntryPage(this.sessionLogView);

            // Starts the start-up revalidation logic ...
            this.OnNetworkStatusChange(this, new PropertyChangedEventArgs("IsNetworkAvailable"));

            // Handle license housekeeping on network change, so that we can refresh if license data changes (e.g. license changed or removed).
            PropertyChangedEventManager.AddListener(this.connectionController, new PropertyChangedWeakEventListener(this, "IsNetworkAvailable", OnNetworkStatusChange), "IsNetworkAvailable");
        }

        /// <summary>
        /// Stops the provider's timers.
        /// </summary>
        public void Shutdown()
        {
            // Stops both timers only; a request already running on the BackgroundWorker,
            // revalidations already on the thread pool and requests still queued are left as they
            // are.
            this.animationUpdateTimer.Stop();
            this.licenseDataUpdateTimer.Stop();
        }

        /// <summary>
        /// Saves the user's credentials to the user's application data, the password only where asked.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="password">The password.</param>
        /// <param name="savePassword">if set to <c>true</c> the password is saved too.</param>
        internal void SaveCredentialsToDisk(string userId, string password, bool savePassword)
        {
            string folder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LicenseManager");
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllLines(System.IO.Path.Combine(folder, "credentials"), savePassword ? new[] { userId, password } : new[] { userId });
        }

        /// <summary>
        /// Animations the update timer_ elapsed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Timers.ElapsedEventArgs"/> instance containing the event data.</param>
        private void AnimationUpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
        }

        /// <summary>
        /// Licenses the data update timer_ elapsed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Timers.ElapsedEventArgs"/> instance containing the event data.</param>
        private void LicenseDataUpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Housekeeping for Active Licenses On Windows
            if (this.connectionController.IsNetworkAvailable && 
                !this.logger.ConnectionAttemptFailed)
            {
                //// If no requests are waiting, execute license housekeeping ...
                if (this.requests.Count == 0)
                    System.Threading.ThreadPool.QueueUserWorkItem((wc) => this.LicenseManagerRevalidate());
                else
                {
                    // With requests waiting, this branch first collects the products the pending
                    // license requests touch, revalidates once per collected product, and then
                    // dispatches one request. For example, with Products P1 Installed, P2
                    // Available and P3 in another state, and a queue of [ListLicenses,
                    // Checkout(P2)], ListLicenses adds P1 and P2, and Checkout(P2) adds nothing
                    // new because P2's Uuid is already present, giving [P1, P2].
                    List<Product> processedProducts = new List<Product>();

                    // ToArray takes a snapshot, so the scan does not walk the live queue. When
                    // Products is still null, as before the first ListLicenses response, an empty
                    // array is used and the scan is skipped, since every branch below dereferences
                    // Products.
                    ClientOptions[] activeRequests = this.Products != null ? this.requests.ToArray() : new ClientOptions[0];

                    foreach (ClientOptions request in activeRequests)
                    {
                        if (request is LicenseManager.Messages.ListLicenses)
                        {
                            Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Active Request: ListLicenses");
                            foreach (Product product in this.Products)
                            {
                                if (product.InstallState == InstallState.Available || product.InstallState == InstallState.Installed)
                                {
                                    if (!processedProducts.Exists(p => p.Uuid == product.Uuid))
                                        processedProducts.Add(product);
                                }
                            }                                
                        }

                        if (request is LicenseManager.Messages.Checkout)
                        {
                            // This relies on the request's ProductId naming a product in the
                            // current Products list; with no match Find returns null and the
                            // product.Name access that follows throws NullReferenceException. The
                            // CheckIn branch below has the same requirement.
                            Product product = this.Products.Find(p => p.Uuid == request.ProductId);
                            Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Active Request: Checkout: " + product.Name);
                            if (!processedProducts.Exists(p => p.Uuid == product.Uuid))
                                processedProducts.Add(product);
                        }

                        if (request is LicenseManager.Messages.CheckIn)
                        {
                            Product product = this.Products.Find(p => p.Uuid == request.ProductId);
                            Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Active Request: CheckIn: " + product.Name);
                            if (!processedProducts.Exists(p => p.Uuid == product.Uuid))
                                processedProducts.Add(product);
                        }

                        if (request is LicenseManager.Messages.CheckinLicenses)
                        {
                            Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Active Request: CheckinLicenses");
                            foreach (Product product in this.Products)
                            {
                                if (product.InstallState == InstallState.Available || product.InstallState == InstallState.Installed)
                                {
                                    if (!processedProducts.Exists(p => p.Uuid == product.Uuid))
                                        processedProducts.Add(product);
                                }
                            }                                
                        }
                    }

                    // The StringBuilder collects a text of each product's name and active license
                    // Uuid before and after revalidation, with an empty string after the colon for
                    // a product that has no active license.
                    if (processedProducts.Count > 0)
                    {
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                        sb.AppendLine();
                        sb.AppendLine("Initial Products: ");
                        this.Products.ForEach(p => sb.AppendLine(p.Name + " : " + (p.ProductActiveLicense != null ? p.ProductActiveLicense.Uuid : String.Empty)));
                        sb.AppendLine();

                        //// If there are products that need to be ListLicensed or Checkedin ....
                        foreach (Product product in processedProducts)
                        {
                            License licenseInUse = product.ProductActiveLicense;

                            if (licenseInUse != null)
                            {
                                Logger.Add(Severity.Debug, EventType.ApplicationEvent, "Active License In Use: " + licenseInUse.Uuid);
                            }
                            else
                            {
                                Logger.Add(Severity.Debug, EventType.ApplicationEvent, "No Active License In Use");
                            }

                            Logger.Add(Severity.Debug, EventType.ApplicationEvent, "Product: " + product.Name + " : " + (licenseInUse != null ? licenseInUse.Uuid : String.Empty));

                            // Revalidate runs synchronously on this timer thread, once per
                            // collected product, so two collected products mean two server round
                            // trips before the tick can dispatch anything. Its response only
                            // decides whether the post-revalidation snapshot is appended: that
                            // needs success and the product still having an active license.
                            MessageResponse mres = this.connectionController.LicenseManagerClient.Revalidate();

                            //// If revalidated report on deltas ...
                            if (mres.Status.IsSuccess() && product.ProductActiveLicense != null)
                            {
                                sb.AppendLine("Revalidated Result for Product: " + product.Name);
                                this.Products.ForEach(p => sb.AppendLine(p.Name + " : " + (p.ProductActiveLicense != null ? p.ProductActiveLicense.Uuid : String.Empty)));
                                sb.AppendLine();
                            }
                        }
                    }

                    // Dequeueing under requestLock keeps this step from interleaving with
                    // EnqueueEvent, ClearRequestsQueues and the network-loss drain in
                    // RunWorkerCompleted, which take the same lock.
                    ClientOptions curRequest = null;

                    //// Queue requests lock ...
                    lock (this.requestLock)
                    {
                        if (this.requests.Count > 0)
                            curRequest = this.requests.Dequeue();
                    }

                    if (curRequest != null)
                    {
                        // The flag is set to true before RunWorkerAsync so the next tick, or
                        // ExecuteListLicenses, sees the worker as busy;
                        // BackgroundWorker_RunWorkerCompleted clears it.
                        if (!this.isBackgroundWorkerRunning)
                        {
                            this.isBackgroundWorkerRunning = true;
                            this.backgroundWorker.RunWorkerAsync(curRequest);
                        }
                    }
                }
            }
            else
            {
                //// Network is unavailable ...
                Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Skipping housekeeping work because the license server is unavailable.");
            }
        }

        /// <summary>
        /// Networks the status change.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void OnNetworkStatusChange(object sender, PropertyChangedEventArgs e)
        {
            // Ignores which property changed and rechecks IsNetworkAvailable itself, so it behaves
            // the same when Initialize calls it directly with a made-up argument and when the
            // controller reports a change.
            if (this.connectionController.IsNetworkAvailable)
                this.DoHousekeepingWork();
            else
                Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Skipping housekeeping work because the license server is unavailable.");
        }

        /// <summary>
        /// Adds a request to the request queue.
        /// </summary>
        /// <param name="request">The request.</param>
        internal void EnqueueEvent(ClientOptions request)
        {
            // The enqueue path that takes requestLock; internal so other types in the assembly can
            // submit any prepared ClientOptions.
            lock (this.requestLock)
            {
                this.requests.Enqueue(request);
            }
        }

        /// <summary>
        /// Clears the queued requests.
        /// </summary>
        private void ClearRequestsQueues()
        {
            // Drops every queued request without running or caching it; LoggedOff calls this after
            // raising LoggedOut.
            lock (this.requestLock)
            {
                this.requests.Clear();
            }
        }

        /// <summary>
        /// Installs the license.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="licenseContents">The license contents.</param>
        public void InstallLicense(Product product, string licenseContents)
        {
            // Like the other request builders below, this only appends a message; the work happens
            // when the timer dispatches it and DoWork passes the message's "content" attribute and
            // ProductId to AppendLicense, after which LicenseInstalled logs the outcome.
            ClientOptions request = new LicenseManager.Messages.InstallLicense(product, licenseContents);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Uninstalls the license.
        /// </summary>
        /// <param name="product">The product.</param>
        public void UninstallLicense(Product product)
        {
            // DoWork reads the license to remove from the message's "license_uuid" attribute; on
            // success ProcessUninstallLicense turns off the background connection, recomputes the
            // product's install state and starts housekeeping.
            ClientOptions request = new LicenseManager.Messages.UninstallLicense(product);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Authenticates the specified user.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        public void Authenticate(string user, string password)
        {
            // The user and password travel in the message's "user" and "password" attributes; a
            // successful response reaches LoggedOn, which may set
            // WaitingForServerRestartConfirmation on the shared controller.
            ClientOptions request = new LicenseManager.Messages.Logon(user, password);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Logouts this instance.
        /// </summary>
        public void Logout()
        {
            // A successful Logoff ends in LoggedOff, which clears the authentication context,
            // raises LoggedOut and then empties the request queue, so anything queued behind the
            // logoff is discarded.
            ClientOptions request = new LicenseManager.Messages.Logoff();
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Views the terms of service.
        /// </summary>
        public void ViewTermsOfService()
        {
            // The response is handled by ShowTos, which marks the terms as not accepted and raises
            // DisplayTermsOfService with the text.
            ClientOptions request = new LicenseManager.Messages.ViewTermsOfService();
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Finishes the view terms of service.
        /// </summary>
        public void FinishViewTermsOfService()
        {
            // Sends nothing to the server; it reports the current NewTermsOfService flag and text
            // through TermsOfServiceChanged, so it carries content only after ShowTos has filled
            // them.
            TermsOfServiceChangedEventArgs eventArgs = new TermsOfServiceChangedEventArgs(this.NewTermsOfService, this.NewTermsOfServiceText);
            this.RaiseTermsOfServiceChanged(eventArgs);
        }

        /// <summary>
        /// Accepts the terms of service.
        /// </summary>
        public void AcceptTermsOfService()
        {
            ClientOptions request = new LicenseManager.Messages.AcceptTermsOfService();
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Declines the terms of service.
        /// </summary>
        public void DeclineTermsOfService()
        {
            // Declining is queued as the same Logoff message Logout uses, so it leads to the same
            // LoggedOff handling: context cleared, LoggedOut raised, queue emptied.
            ClientOptions request = new LicenseManager.Messages.Logoff();
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public void Refresh()
        {
            // Refresh and ListLicenses are identical: both queue ListLicenses followed by
            // ListLicenseImports.
            this.ListLicenses();
        }

        /// <summary>
        /// Lists the licenses.
        /// </summary>
        public void ListLicenses()
        {
            // The two requests run on separate timer ticks in this order, so ProcessListLicenses
            // rebuilds Products first and ProcessListLicenseImports then replaces
            // AdministrationInterfaces and recounts pending imports.
            ClientOptions request = new LicenseManager.Messages.ListLicenses(false, false);
            this.requests.Enqueue(request);
            request = new LicenseManager.Messages.ListLicenseImports();
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Checkouts the license.
        /// </summary>
        /// <param name="uuid">The license uuid.</param>
        /// <param name="product">The product.</param>
        public void CheckoutLicense(string uuid, Product product)
        {
            // On a successful response CheckedOutLicense updates the product's install state and
            // may raise LoggedOut or start housekeeping, depending on the license status the
            // server reports.
            ClientOptions request = new LicenseManager.Messages.Checkout(uuid, product);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Returns the license.
        /// </summary>
        /// <param name="uuid">The license uuid.</param>
        /// <param name="product">The product.</param>
        public void ReturnLicense(string uuid, Product product)
        {
            // This overload builds a CheckIn without the installation flag; DoWork then passes
            // false, because it only reads CheckProductInstallation when the message reports at
            // least two arguments.
            ClientOptions request = new LicenseManager.Messages.CheckIn(uuid, product);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Returns the license.
        /// </summary>
        /// <param name="uuid">The license uuid.</param>
        /// <param name="product">The product.</param>
        /// <param name="checkProductInstallation">if set to <c>true</c> look for product this specific product installation when validating the request.</param>
        public void ReturnLicense(string uuid, Product product, bool checkProductInstallation)
        {
            ClientOptions request = new LicenseManager.Messages.CheckIn(uuid, product, checkProductInstallation);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Joins the pool.
        /// </summary>
        /// <param name="poolKey">The pool key.</param>
        public void JoinPool(string poolKey)
        {
            // The pool key is stored as the message's "search_key" attribute and DoWork sends it
            // through the client's Subscribe call.
            ClientOptions request = new LicenseManager.Messages.JoinPool(poolKey);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Leaves the pool.
        /// </summary>
        /// <param name="poolId">The pool id.</param>
        public void LeavePool(string poolId)
        {
            ClientOptions request = new LicenseManager.Messages.LeavePool(poolId);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Lists the pools.
        /// </summary>
        public void ListPools()
        {
            ClientOptions request = new LicenseManager.Messages.ListPools();
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Approves the user.
        /// </summary>
        /// <param name="poolId">The pool id.</param>
        /// <param name="userIds">The user ids.</param>
        public void ApproveUser(string poolId, List<string> userIds)
        {
            // The user id list is passed through the message's "user_ids" attribute and cast back
            // to List<string> in DoWork; DenyUser and RemoveUser use the same attribute.
            ClientOptions request = new LicenseManager.Messages.ApproveUser(poolId, userIds);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Denies the user.
        /// </summary>
        /// <param name="poolId">The pool id.</param>
        /// <param name="userIds">The user ids.</param>
        public void DenyUser(string poolId, List<string> userIds)
        {
            ClientOptions request = new LicenseManager.Messages.DenyUser(poolId, userIds);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Removes the user.
        /// </summary>
        /// <param name="poolId">The pool id.</param>
        /// <param name="userIds">The user ids.</param>
        public void RemoveUser(string poolId, List<string> userIds)
        {
            ClientOptions request = new LicenseManager.Messages.RemoveUser(poolId, userIds);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Names the pool.
        /// </summary>
        /// <param name="poolId">The pool id.</param>
        /// <param name="poolName">Name of the pool.</param>
        public void NamePool(string poolId, string poolName)
        {
            ClientOptions request = new LicenseManager.Messages.NamePool(poolId, poolName);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// News the pool key.
        /// </summary>
        /// <param name="poolId">The pool id.</param>
        public void NewPoolKey(string poolId)
        {
            ClientOptions request = new LicenseManager.Messages.NewPoolKey(poolId);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Imports the licenses.
        /// </summary>
        /// <param name="poolId">Identifier of the pool.</param>
        /// <param name="uuids">The uuids.</param>
        public void ImportLicenses(string poolId, List<string> uuids)
        {
            // The uuid list travels in the "license_uuids" attribute and reaches the client's
            // ImportLicenses together with the pool id.
            ClientOptions request = new LicenseManager.Messages.ImportLicenses(poolId, uuids);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Sets the pool opts.
        /// </summary>
        /// <param name="poolId">The pool id.</param>
        /// <param name="expirationDelta">The expiration delta.</param>
        public void SetPoolOpts(string poolId, string expirationDelta)
        {
            // DoWork does not send the delta alone: it first fetches the pool's current admin
            // options, copies them, overwrites only "expiration_delta" and sends the merged set.
            ClientOptions request = new LicenseManager.Messages.SetPoolOpts(poolId, expirationDelta);
            this.requests.Enqueue(request);
        }

        /// <summary>
        /// Backgrounds this instance.
        /// </summary>
        public void Background()
        {
            // Flips BackgroundConnection on the shared controller and queues a PermuteSessionKey
            // request, so the licensing context gets a new session key on a later dispatch.
            // Several response handlers set BackgroundConnection back to false.
            this.connectionController.BackgroundConnection = !this.connectionController.BackgroundConnection;
            this.PermuteSessionKey("");
        }

        /// <summary>
        /// Background_s the do work.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs" /> instance containing the event data.</param>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the BackgroundWorker thread. Each request type is tested in its own if, and
            // the client call for a matching type replaces e.Result; a request whose type matches
            // none, or any request while the network is down, completes with the empty
            // MessageResponse assigned below.
            ClientOptions curRequest = (ClientOptions)e.Argument;

            // The session key is applied before the network check, so it changes even when
            // offline; no client call follows for this type, so its result stays the empty
            // response.
            if (curRequest is LicenseManager.Messages.PermuteSessionKey)
            {
                LicensingContext licensingContext = LicensingContext.CurrentLicensingContext;
                licensingContext.SessionKey = curRequest.RequestGuid;
            }

            e.Result = new MessageResponse();

            if (this.connectionController.IsNetworkAvailable)
            {
                Logger.Add(Severity.Debug, EventType.ApplicationEvent, "Processing request '{0}'...", curRequest.Type);

                // Message holds the request's parameters by key, such as "license_uuid", "pool_id"
                // or "user_ids"; each branch casts the values it needs back to string or
                // List<string>, and a value of another type throws InvalidCastException.
                System.Collections.IDictionary attributes = curRequest.Message;

                if (curRequest is LicenseManager.Messages.InstallLicense)
                {
                    e.Result = this.connectionController.LicenseManagerClient.AppendLicense(
                        (string)attributes["content"],
                        curRequest.ProductId);

                    // Outcomes meant for the user go through
                    // SessionLogEntryPage.ProvidedView.Logger, which Initialize sets up, while
                    // diagnostic lines elsewhere use the static Logger.
                    if (((MessageResponse)e.Result).Status.IsSuccess())
                        SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Installed license for product: '{0}'.", curRequest.ProductName);
                    else
                        SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Alert, EventType.ApplicationEvent, "Install of license failed for product: '{0}'.", curRequest.ProductName);
                }

                if (curRequest is LicenseManager.Messages.UninstallLicense)
                {
                    e.Result = this.connectionController.LicenseManagerClient.RemoveLicense(
                         (string)attributes["license_uuid"]);

                    if (((MessageResponse)e.Result).Status.IsSuccess())
                        SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Uninstalled license for product: '{0}'.", curRequest.ProductName);
                    else
                        SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Alert, EventType.ApplicationEvent, "Uninstall of license failed for product: '{0}'.", curRequest.ProductName);
                }

                if (curRequest is LicenseManager.Messages.ListLicenses)
                {
                    // Licenses are listed for the Uuid of this host's NetworkInterfaceScanner;
                    // after the call the session logger is cleared only if the network is still
                    // available.
                    e.Result = this.connectionController.LicenseManagerClient.GetAuthorizedLicenses(hostInfo.Uuid);
                    Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Listed all licenses for all products on host: '{0}'.", this.connectionController.LicenseManagerClient.RequestRecord.HostUuid);

                    if (this.connectionController.IsNetworkAvailable)
                        this.logger.Clear();
                }

                if (curRequest is LicenseManager.Messages.ListLicenseImports)
                {
                    e.Result = this.connectionController.LicenseManagerClient.ListLicenseImports();
                    Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Listed all pending licenses for all products on host: '{0}'.", this.connectionController.LicenseManagerClient.RequestRecord.HostUuid);
                }

                if (curRequest is LicenseManager.Messages.Checkout)
                {
                    e.Result = this.connectionController.LicenseManagerClient.Checkout(
                        (string)attributes["license_uuid"],
                        curRequest.ProductId);

                    if (((MessageResponse)e.Result).Status.IsSuccess())
                        Logger.Add(Severity.Debug, EventType.ApplicationEvent, "Network Available");
                    else
                        Logger.Add(Severity.Debug, EventType.ApplicationEvent, "Network Not Available");

                    // Strict equality with MessageResponseStatus.OK is tested here, while other
                    // branches use IsSuccess. WaitingForServerRestartConfirmation is set by
                    // LoggedOn when a logon response reports ConfirmationRequired; with that flag
                    // set, background mode off and session logging disabled, the checkout is
                    // logged as critical instead of being reported to the session log view.
                    if (((MessageResponse)e.Result).Status == MessageResponseStatus.OK)
                    {
                        //// IF we are reporting an (S14) error and the SL is on (not in background mode) we just log the error condition and do not attempt checkout ...
                        if (this.connectionController.WaitingForServerRestartConfirmation && !this.connectionController.BackgroundConnection && !LicensingContext.CurrentLicensingContext.SessionLogEnabled)
                            Logger.Add(Severity.Critical, EventType.ApplicationEvent, "Waiting for server restart confirmation ... ");
                        else
                        {
                            // Successful Checkout - ready to launch
                            SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Checked out license for product: '{0}'.", curRequest.ProductName);
                        }
                    }
                    else
                    {
                        SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Pending, EventType.ApplicationEvent, "Unable to checkout license for product: '{0}'", curRequest.ProductName);
                    }
                }

                if (curRequest is LicenseManager.Messages.CheckIn)
                {
                    // Only when the message reports two or more arguments is its
                    // CheckProductInstallation value used; otherwise false goes to Checkin.
                    bool checkProductInstallation = false;

                    if (((LicenseManager.Messages.CheckIn)curRequest).NumArguments >= 2)
                        checkProductInstallation = ((LicenseManager.Messages.CheckIn)curRequest).CheckProductInstallation;

                    e.Result = this.connectionController.LicenseManagerClient.Checkin(
                        (string)attributes["license_uuid"],
                        curRequest.ProductId,
                        checkProductInstallation);

                    if (((MessageResponse)e.Result).Status.IsSuccess())
                        SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Checked in license for product: '{0}'.", curRequest.ProductName);
                    else
                        SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Pending, EventType.ApplicationEvent, "Unable to check in license for product: '{0}'", curRequest.ProductName);
                }

                if (curRequest is LicenseManager.Messages.CheckinLicenses)
                {
                    // Checks in every license on the host with no per-product parameters;
                    // CheckedInLicenses then reads a status per cached product from the response.
                    e.Result = this.connectionController.LicenseManagerClient.CheckinLicenses();

                    if (((MessageResponse)e.Result).Status.IsSuccess())
                        SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Checked in all licenses for host: '{0}'.", hostInfo.Uuid);
                    else
                        SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Pending, EventType.ApplicationEvent, "Unable to check in licenses for host: '{0}'", hostInfo.Uuid);
                }

                if (curRequest is LicenseManager.Messages.Logon)
                {
                    // On failure, RunWorkerCompleted's category switch may queue another Logon
                    // built from the credentials held by the current authentication context.
                    e.Result = this.connectionController.LicenseManagerClient.Authenticate((string)attributes["user"], (string)attributes["password"]);

                    if (((MessageResponse)e.Result).Status.IsSuccess())
                        SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Logged on host: '{0}' has succeeded.", hostInfo.Uuid);
                    else
                        SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Alert, EventType.ApplicationEvent, "Logged on host: '{0}' has failed - wrong user-id or password.", hostInfo.Uuid);
                }

                if (curRequest is LicenseManager.Messages.Logoff)
                {
                    e.Result = this.connectionController.LicenseManagerClient.Deauthenticate();

                    // Only a successful logoff clears the session log view's logger; the LoggedOff
                    // handler then clears the authentication context and the queue.
                    if (((MessageResponse)e.Result).Status.IsSuccess())
                    {
                        SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Logoff on host: '{0}' has succeeded.", hostInfo.Uuid);
                        SessionLogEntryPage.ProvidedView.Logger.Clear();
                    }
                    else
                        SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Alert, EventType.ApplicationEvent, "Logoff on host: '{0}' has failed - Session-Logger connection lost.", hostInfo.Uuid);
                }

                if (curRequest is LicenseManager.Messages.ViewTermsOfService)
                {
                    // The Tos and TosAccept results are handled by ShowTos and AcceptedTos once
                    // the response names ViewTermsOfService or AcceptTermsOfService.
                    e.Result = this.connectionController.LicenseManagerClient.Tos();

                    if (((MessageResponse)e.Result).Status.IsSuccess())
                        Logger.Add(Severity.Trace, EventType.ApplicationEvent, "ViewTermsOfService on host: '{0}' has succeeded.", hostInfo.Uuid);
                    else
                        Logger.Add(Severity.Error, EventType.ApplicationEvent, "ViewTermsOfService on host: '{0}' has failed.", hostInfo.Uuid);
                }

                if (curRequest is LicenseManager.Messages.AcceptTermsOfService)
                {
                    e.Result = this.connectionController.LicenseManagerClient.TosAccept();

                    if (((MessageResponse)e.Result).Status.IsSuccess())
                        Logger.Add(Severity.Trace, EventType.ApplicationEvent, "AcceptTermsOfService on host: '{0}' has succeeded.", hostInfo.Uuid);
                    else
                        Logger.Add(Severity.Error, EventType.ApplicationEvent, "AcceptTermsOfService on host: '{0}' has failed.", hostInfo.Uuid);
                }

                if (curRequest is LicenseManager.Messages.ListPools)
                {
                    // PoolList stores the "pools" list of a successful response into LicensePools.
                    e.Result = this.connectionController.LicenseManagerClient.ListPools();
                    Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Listed license pools for host: '{0}'.", hostInfo.Uuid);
                }

                if (curRequest is LicenseManager.Messages.ApproveUser)
                {
                    e.Result = this.connectionController.LicenseManagerClient.ApproveUser(
                        (string)attributes["pool_id"],
                        (List<string>)attributes["user_ids"]);

                    Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Approved users for pool: '{0}' for host: '{1}'.", (string)attributes["pool_id"], hostInfo.Uuid);
                }

                if (curRequest is LicenseManager.Messages.DenyUser)
                {
                    e.Result = this.connectionController.LicenseManagerClient.DenyUser(
                        (string)attributes["pool_id"],
                        (List<string>)attributes["user_ids"]);

                    Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Denied users for pool: '{0}' for host: '{1}'.", (string)attributes["pool_id"], hostInfo.Uuid);
                }

                if (curRequest is LicenseManager.Messages.RemoveUser)
                {
                    e.Result = this.connectionController.LicenseManagerClient.RemoveUser(
                        (string)attributes["pool_id"],
                        (List<string>)attributes["user_ids"]);

                    Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Removed users for pool: '{0}' for host: '{1}'.", (string)attributes["pool_id"], hostInfo.Uuid);
                }

                if (curRequest is LicenseManager.Messages.NamePool)
                {
                    e.Result = this.connectionController.LicenseManagerClient.SetPoolName(
                        (string)attributes["pool_id"],
                        (string)attributes["pool_name"]);

                    Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Named pool: '{0}' for host: '{1}'.", (string)attributes["pool_id"], hostInfo.Uuid);
                }

                if (curRequest is LicenseManager.Messages.NewPoolKey)
                {
                    e.Result = this.connectionController.LicenseManagerClient.NewPoolKey(
                        (string)attributes["pool_id"]);

                    Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Named pool key: '{0}' for host: '{1}'.", (string)attributes["pool_id"], hostInfo.Uuid);
                }

                if (curRequest is LicenseManager.Messages.JoinPool)
                {
                    e.Result = this.connectionController.LicenseManagerClient.Subscribe(
                        (string)attributes["search_key"]);

                    Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Joined pool: '{0}' for host: '{1}'.", (string)attributes["search_key"], hostInfo.Uuid);
                }

                if (curRequest is LicenseManager.Messages.LeavePool)
                {
                    e.Result = this.connectionController.LicenseManagerClient.Unsubscribe(
                        (string)attributes["pool_id"]);

                    Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Left pool: '{0}' for host: '{1}'.", (string)attributes["pool_id"], hostInfo.Uuid);
                }

                if (curRequest is LicenseManager.Messages.SetPoolOpts)
                {
                    // The GetAdmin response becomes e.Result and is cast to AdminGetResponse
                    // below, so it must be that type. Every existing option is copied into a fresh
                    // Dictionary<string,string>, whose values must be strings or the IDictionary
                    // indexer throws, and only "expiration_delta" is overwritten: options {a: "1",
                    // expiration_delta: "30"} with attribute "60" give {a: "1", expiration_delta:
                    // "60"}. A null GetAdmin result skips the send.
                    e.Result = this.connectionController.LicenseManagerClient.GetAdmin(
                        (string)attributes["pool_id"]);

                    MessageResponse sendToServerResult = null;

                    if (e.Result != null)
                    {
                        AdminGetResponse getResponse = (AdminGetResponse)e.Result;
                        IDictionary options = getResponse.Options;
                        IDictionary message = new Dictionary<String, String>();

                        List<String> keys = new List<String>(options.Keys.Cast<String>());

                        foreach (var key in keys)
                        {
                            message[key] = options[key];
                        }

                        message["expiration_delta"] = (string)attributes["expiration_delta"];
                        sendToServerResult = this.connectionController.LicenseManagerClient.SetPoolOpts(
                            (string)attributes["pool_id"],
                            message);
                    }

                    Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Set pool options for pool: '{0}' for host: '{1}'.", (string)attributes["pool_id"], hostInfo.Uuid);
                }

                if (curRequest is LicenseManager.Messages.ImportLicenses)
                {
                    e.Result = this.connectionController.LicenseManagerClient.ImportLicenses(
                        (string)attributes["pool_id"],
                        (List<string>)attributes["license_uuids"]);

                    Logger.Add(Severity.Trace, EventType.ApplicationEvent, "Imported licenses into pool: '{0}' for host: '{1}'.", (string)attributes["pool_id"], hostInfo.Uuid);
                }
            }
        }

        /// <summary>
        /// Handles the RunWorkerCompleted event of the backgroundWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs" /> instance containing the event data.</param>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs after DoWork finishes. The busy flag is cleared before any handling, so the
            // next timer tick can start another request even while the handlers below queue
            // follow-up work.
            MessageResponse response = (MessageResponse)e.Result;

            this.isBackgroundWorkerRunning = false;

            if (response.Status.IsSuccess())
            {
                if (null != e.Result)
                {
                    // Dispatch goes by the "request" string inside the response, not by the
                    // ClientOptions that was sent; each string is tested in turn and an
                    // unrecognised or missing value matches none, leaving the response
                    // unprocessed. For example, a response whose request is "ListLicenseImports"
                    // reaches ProcessListLicenseImports only.
                    string request = response.GetString("request");
                    Logger.Add(Severity.Debug, EventType.ApplicationEvent, "Processing request '{0}'...", response.GetValue("request"));

                    if (request == "PermuteSessionKey")
                        Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Authenticated!");

                // Install license request
                    if (request == "InstallLicense")
                        LicenseInstalled(response);

                // Uninstall License request
                    if (request == "UninstallLicense")
                        this.ProcessUninstallLicense(response);

                // List Licenses request
                    if (request == "ListLicenses")
                        this.ProcessListLicenses(response);

                // List License Imports request
                    if (request == "ListLicenseImports")
                        this.ProcessListLicenseImports(response);

                // Checkout License request
                    if (request == "Checkout")
                        CheckedOutLicense(response);

                // Checkin License request
                    if (request == "CheckIn")
                        CheckedInLicense(response);

                // Checkin Licenses request
                    if (request == "CheckinLicenses")
                        CheckedInLicenses(response);

                // Logon request
                    if (request == "Logon")
                        LoggedOn(response);

                // Logout request
                    if (request == "Logoff")
                        LoggedOff(response);

                // View Tos request
                    if (request == "ViewTermsOfService")
                        this.ShowTos(response);

                // Accept Tos request
                    if (request == "AcceptTermsOfService")
                        this.AcceptedTos(response);

                // List Pools request
                    if (request == "ListPools")
                        this.PoolList(response);

                // Approve User request
                    if (request == "ApproveUser")
                        PoolUserApproved(response);

                // Deny User request
                    if (request == "DenyUser")
                        this.PoolUserDenied(response);

                // Remove User request
                    if (request == "RemoveUser")
                        this.PoolUserRemoved(response);

                // Pool Renamed request
                    if (request == "NamePool")
                        this.PoolRenamed(response);

                // New Pool Key request
                    if (request == "NewPoolKey")
                        this.NewPoolKeyCreated(response);

                // Joined Pool request
                    if (request == "JoinPool")
                        this.PoolJoined(response);

                // Unsubscribed Pool request
                    if (request == "LeavePool")
                        this.PoolUnsubscribed(response);

                // Pool Options Set request
                    if (request == "SetPoolOpts")
                        this.PoolOptsSet(response);
                }
            }
            else
            {
                  // Failure path: status, category and message are logged, with the response's own
                  // Status as the fallback when the "status" or "category" values are absent.
                  Logger.Add(Severity.Debug, EventType.ApplicationEvent, "Request was unsuccessful.");
                  Logger.Add(Severity.Error, EventType.ApplicationEvent, "Current Status: " + Enum.GetName(typeof(RequestStatus), response.GetEnum("status", response.Status)));
                  Logger.Add(Severity.Error, EventType.ApplicationEvent, "Error Category - " + Enum.GetName(typeof(ErrorCategory), response.GetEnum("category", response.Status)));
                  Logger.Add(Severity.Error, EventType.ApplicationEvent, "Message - {0}".Localize(), response.GetString("message"));

                // Only a categorised failure is cached and acted on; a failure whose category
                // reads None is logged above and otherwise ignored, apart from the network check
                // at the end.
                if (response.GetEnum("category", response.Status) != ErrorCategory.None)
                {
                    SessionContextError.Cache(response);
                    switch (response.GetEnum("category", response.Status))
                    {
                        // A terms-of-service failure queues the next step instead of retrying the
                        // failed request: ViewTermsOfService when the current context has not
                        // accepted the terms, so ShowTos can raise DisplayTermsOfService, or
                        // AcceptTermsOfService straight away when acceptance is already recorded.
                        case ErrorCategory.InvalidTOSId:
                            {
                                // Tos not accepted
                                if (!AuthenticationContext.CurrentAuthenticationContext.TermsOfServiceAccepted)
                                {
                                    ClientOptions request = new LicenseManager.Messages.ViewTermsOfService();
                                    this.requests.Enqueue(request);
                                    Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Queuing ViewTermsOfService request ...");
                                }
                                else
                                {
                                    // Tos changed
                                    ClientOptions request = new LicenseManager.Messages.AcceptTermsOfService();
                                    this.requests.Enqueue(request);
                                    Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Queuing AcceptTermsOfService request ...");
                                }

                                break;
                            }
                        // Session, authentication and protocol-version failures all queue a Logon
                        // built from the user id and password held by the current authentication
                        // context; the loop that follows then moves queued requests into
                        // SessionContextError's cache.
                        case ErrorCategory.InvalidSession:
                        case ErrorCategory.UserAuthentication:
                        case ErrorCategory.UnsupportedProtocolVersion:
                            {
                                // Logon required ...
                                ClientOptions request = new LicenseManager.Messages.Logon(AuthenticationContext.CurrentAuthenticationContext.UserId, AuthenticationContext.CurrentAuthenticationContext.Password);
                                this.requests.Enqueue(request);
                                Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Queuing SessionContextError request ...");

                                Logger.Add(Severity.Debug, EventType.ApplicationEvent, "Dequeueing Incomplete Requests ...");

                                while (this.requests.Count > 0 && request != null)
                                {
                                    request = this.requests.Dequeue();
                                    SessionContextError.Cache(request);
                                }

                                break;
                            }

                        case ErrorCategory.ActivationPending:

                            // An activation-pending failure changes nothing in the queue; only an
                            // informational message naming FlexVersionInfo.LicensingVendorName is
                            // logged.
                            Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Importing a license on this server requires additional action on behalf of {0}.".Localize(), FlexVersionInfo.LicensingVendorName);

                            break;

                            // Handle checkout error
                        case ErrorCategory.CheckOut:

                            // A checkout failure empties the whole queue: queued Checkout requests
                            // are passed to SessionContextError.Cache, and every dequeued request,
                            // cached or not, is logged as ignored. The format string places the
                            // request type at {0}, the product id at {2} and the server's message
                            // at {1}, matching the argument order that follows.
                            while (this.requests.Count > 0)
                            {
                                ClientOptions request = this.requests.Dequeue();

                                if ((request is LicenseManager.Messages.Checkout))
                                    SessionContextError.Cache(request);

                                Logger.Add(
                                    Severity.Informational,
                                    EventType.ApplicationEvent,
                                    "Ignoring '{0}' request for product '{2}' because checkout failed. Reason: {1}",
                                    request.Type,
                                    response.GetValue("message"),
                                    request.ProductId);
                            }

                            break;

                        case ErrorCategory.CheckIn:

                            // Same draining as for checkout failures, except that CheckIn and
                            // Revalidate requests are the ones cached.
                            while (this.requests.Count > 0)
                            {
                                ClientOptions request = this.requests.Dequeue();

                                if ((request is LicenseManager.Messages.CheckIn) || (request is LicenseManager.Messages.Revalidate))
                                    SessionContextError.Cache(request);

                                Logger.Add(
                                    Severity.Informational,
                                    EventType.ApplicationEvent,
                                    "Ignoring '{0}' request for product '{2}' because check-in failed. Reason: {1}",
                                    request.Type,
                                    response.GetValue("message"),
                                    request.ProductId);
                            }

                            break;
                    }
                }
            }

            // Checked after every response, successful or not. If the network went away the queue
            // is drained under requestLock; requests are cached only when this response carried a
            // category other than None, and one informational line is logged per request, so three
            // queued requests give three identical lines. The authentication context is then
            // cleared and LoggedOut raised.
            if (!connectionController.IsNetworkAvailable)
            {
                LoggedOutEventArgs eventArgs = new LoggedOutEventArgs();

                lock (this.requestLock)
                {
                    while (this.requests.Count > 0)
                    {
                        Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Clearing all requests - license server unavailable.");

                        ClientOptions curRequest = this.requests.Dequeue();
                        if (response.GetEnum("category", response.Status) != ErrorCategory.None)
                            SessionContextError.Cache(curRequest);
                    }
                }
                
                eventArgs.Message = AuthenticationContext.CurrentAuthenticationContext.Clear();
                this.OnLoggedOut(eventArgs);
            }
        }

        /// <summary>
        /// A missing "license_status" leaves NotAvailable. Only Stored is logged as informational;
        /// every other status, including NotAvailable, goes to debug, with the license uuid and the
        /// server's message in the text.
        /// </summary>
        private void LicenseInstalled(MessageResponse response)
        {
            LicenseInstallStatus licenseInstallStatus = LicenseInstallStatus.NotAvailable;

            if (response.GetValue("license_status") != null)
                licenseInstallStatus = response.GetEnum<LicenseInstallStatus>("license_status", LicenseInstallStatus.NotAvailable);

            string message = String.Format("License Install: '{0}' - {1}", response.GetValue("license_uuid"), response.GetValue("message"));

            if (licenseInstallStatus == LicenseInstallStatus.Stored)
                Logger.Add(Severity.Informational, EventType.ApplicationEvent, message);
            else
                Logger.Add(Severity.Debug, EventType.ApplicationEvent, message);
        }

        /// <summary>
        /// Acts only when the response's "product_uuid" names a cached product; with Products null
        /// or no match it returns before touching BackgroundConnection. Otherwise it turns
        /// background mode off, asks ProductManager for the product's current install state and
        /// starts housekeeping so the change is revalidated.
        /// </summary>
        private void ProcessUninstallLicense(MessageResponse response)
        {
            Product product = this.Products != null ? this.Products.Find(p => p.Uuid == response.GetString("product_uuid")) : null;

            if (product == null)
                return;

            this.connectionController.BackgroundConnection = false;

            Logger.Add(Severity.Informational, EventType.ApplicationEvent, ("License Uninstall: '{0}' - {1}" ), response.GetValue("license_uuid"), response.GetValue("message"));

            product.InstallState = LicenseManager.ProductManager.GetProductInstallState(product.Uuid);

            this.DoHousekeepingWork();
        }

        private void ProcessListLicenses(MessageResponse response)
        {
            // Rebuilds Products from the "authorized_licenses" list through ProductManager, then
            // records the NICs; the log line counts licenses, not products.
            List<LicenseInfo> licenseInfos = response.GetObjectList<LicenseInfo>("authorized_licenses");

            Logger.Add(Severity.Informational,
                       EventType.ApplicationEvent,
                       "{0} has '{1}' licenses installed.", response.GetValue("host_uuid"), licenseInfos.Count);

            this.Products = LicenseManager.ProductManager.GetProductListFromLicenseInfo(licenseInfos);

            this.nics = response.GetObjectList<NetworkInterfaceInformation>("nics");

            if (this.Nics != null && this.Nics.Count > 0)
                this.MacAddress = this.Nics[0].MacAddress;

            // License Servers can have only ONE pool membership,  this logic loops through all products and determines the first license that has a poolid and selects that.
            // ... reset this to null before iteration in case the new data we are obtaining is null ...
            if (this.AdministrationInterfaces != null)
                this.AdministrationInterfaces.Clear();

            // With no qualifying product the list is left as it was after clearing, empty if it
            // existed before or still null if it was null, and HasValidPoolMemberships reads false
            // either way; with one, a new single-element list replaces it.
            foreach (Product product in this.Products)
            {
                if (product.ProductPoolId != "00000000-0000-0000-0000-000000000000")
                {
                    // The fourth argument is true only for a subscribed product not marked as
                    // leaving: subscribed and leaving gives false, and unsubscribed gives false
                    // whatever the leaving flag. The remaining flags are fixed and the options are
                    // a fresh LicensePoolOptions.
                    LicensePoolAdministrationInterface lpi = new LicensePoolAdministrationInterface(new InterfaceInformation(
                                                product.ProductPoolId,
                                                product.ProductPoolName,
                                                product.ProductPoolIsSubscribed,
                                                product.ProductPoolIsSubscribed ? (!product.ProductPoolIsLeaving ) : false,
                                                false,
                                                true,
                                                new LicensePoolOptions()));

                    this.AdministrationInterfaces = new List<LicensePoolAdministrationInterface>();

                    this.AdministrationInterfaces.Add(lpi);
                    break;
                }
            }
        }

        private void ProcessListLicenseImports(MessageResponse response)
        {
            // Replaces the status list and recomputes the pending count. For statuses [Pending,
            // Pending, X], with X in any other state, the first log line reports 3,
            // NumPendingLicenseImports becomes 2 and the second line reports 2, under the same
            // message text.
            this.LicenseImportStatuses = response.GetObjectList<LicenseImportStatus>("license_imports");
            this.NumPendingLicenseImports = 0;

            if (this.LicenseImportStatuses != null)
            {
                Logger.Add(Severity.Informational, EventType.ApplicationEvent, "{0} license imports are available for licensing.", this.LicenseImportStatuses.Count);
                this.LicenseImportStatuses.ForEach(e => Logger.Add(Severity.Debug, EventType.ApplicationEvent, "License Import: {0} - {1}", e.LicenseId, Enum.GetName(typeof(LicenseImportState), e.State)));
                this.NumPendingLicenseImports = this.LicenseImportStatuses.FindAll(s => s.State == LicenseImportState.Pending).Count;
                Logger.Add(Severity.Informational, EventType.ApplicationEvent, "{0} license imports are available for licensing.", this.NumPendingLicenseImports);
            }

            // AdministrationInterfaces is replaced by a new empty list before the response is
            // checked, so whatever ProcessListLicenses built is discarded even when the response
            // has no "administration_interfaces"; in that case the list stays empty and
            // PoolAdministrationInterface returns null.
            this.AdministrationInterfaces = new List<LicensePoolAdministrationInterface>();

            // The subscribed-pool count only affects logging and is reported only when above zero.
            if (response.GetValue("num_subscribed_pools") != null)
            {
                int numSubscribedPools = response.GetInt("num_subscribed_pools");
                if (numSubscribedPools > 0)
                    Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Subscribed Pools are available - '{0}'", numSubscribedPools);
            }

            List<InterfaceInformation> interfaces = response.GetObjectList<InterfaceInformation>("administration_interfaces");

            if (interfaces == null)
                return;

            foreach (InterfaceInformation iface in interfaces)
            {
                Logger.Add(Severity.Informational, 
                            EventType.ApplicationEvent, 
                            "Pool Administration Interface: '{0}':{1} - {2}", iface.Id, iface.Name, Enum.GetName(typeof(LicensePoolRole), iface.Role));

                this.AdministrationInterfaces.Add(new LicensePoolAdministrationInterface(iface));
            }
        }

        private void CheckedOutLicense(MessageResponse response)
        {
            // The top-level "license_status" defaults to NotAvailable when absent. InUse marks the
            // returned product CheckedOut first, which takes it out of the Available/Installed
            // filter in the loop below.
            CheckoutLicenseStatus licenseCheckoutStatus = response.GetEnum<CheckoutLicenseStatus>("license_status", CheckoutLicenseStatus.NotAvailable);

            if (licenseCheckoutStatus == CheckoutLicenseStatus.InUse)
                this.ProcessCheckoutLicensed(response);

            if (null != this.Products)
            {
                foreach (Product product in this.Products)
                {
                    Boolean productEnabled = product.ProductPermission == ProductPermission.Enabled || product.ProductPermission == ProductPermission.OnDemand;
                    // Only products that are Available or Installed and whose permission is
                    // Enabled or OnDemand read their per-product "license_{uuid}_status" value.
                    // licenseCheckoutStatus is reassigned for each of them, so the switch further
                    // down sees the value of the last qualifying product in list order, or the
                    // top-level status when none qualifies: qualifying A with Available, then B
                    // with RenewalRequired, gives RenewalRequired.
                    if ((product.InstallState == InstallState.Available || product.InstallState == InstallState.Installed) && productEnabled)
                    {
                        licenseCheckoutStatus = response.GetEnum<CheckoutLicenseStatus>(String.Format("license_{0}_status", product.Uuid), CheckoutLicenseStatus.NotAvailable);

                        if (licenseCheckoutStatus == CheckoutLicenseStatus.Available)
                            SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Checkout not performed: '{0}'", response.GetValue(String.Format("license_{0}_message", product.Uuid)));

                        if (licenseCheckoutStatus == CheckoutLicenseStatus.RenewalRequired)
                        {
                            SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Checkout not performed: '{0}'", product.Name);
                            this.DoHousekeepingWork();
                        }

                        if (licenseCheckoutStatus == CheckoutLicenseStatus.RenewalRequired)
                        {
                            SessionLogEntryPage.ProvidedView.Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Checkout not performed: '{0}' - {1}", product.Name, response.GetValue(String.Format("license_{0}_message", product.Uuid)));
                        }
                    }
                }
            }

            // Validate target product ...
            if (response.GetValue("product") != null)
            {
                // The "product" value is a MessageResponse.Formatter whose Dictionary builds a
                // temporary Product used only for its Uuid; the cached Product with the same Uuid
                // is the one acted on, and nothing happens when none matches.
                MessageResponse.Formatter productFormat = (MessageResponse.Formatter)response.GetValue("product");
                Product response_product = new Product(productFormat.Dictionary);
                Product product = this.Products.Find(p => p.Uuid == response_product.Uuid);

                if (product != null)
                {
                    // InUse raises LoggedOut with empty arguments, RenewalRequired also turns off
                    // background mode first, and Available logs the product's per-product status
                    // and message and then starts housekeeping; other statuses do nothing here.
                    switch (licenseCheckoutStatus)
                    {
                        case CheckoutLicenseStatus.InUse:
                            {
                                this.OnLoggedOut(new LoggedOutEventArgs());

                                Logger.Add(Severity.Informational, EventType.ApplicationEvent, ("Product Date Checkedout is {0}" ), DateTime.Now);
                            }
                            break;

                        case CheckoutLicenseStatus.RenewalRequired:
                            {
                                this.connectionController.BackgroundConnection = false;
                                this.OnLoggedOut(new LoggedOutEventArgs());
                            }

                            break;

                        case CheckoutLicenseStatus.Available:
                            {
                                Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Possible licensing event - {0} {1}", response.GetValue(String.Format("license_{0}_status", product.Uuid)), response.GetValue(String.Format("license_{0}_message", product.Uuid)));
                                this.DoHousekeepingWork();
                            }

                            break;
                    }
                }
            }
        }

        private void ProcessCheckoutLicensed(MessageResponse response)
        {
            if (response.GetValue("product") != null)
            {
                // Same Formatter-to-Product lookup as in CheckedOutLicense: the parsed Product
                // supplies the Uuid and the variable is then reassigned to the cached match, which
                // becomes CheckedOut. Products must be non-null here, since Find is called on it
                // directly.
                MessageResponse.Formatter productFormat = (MessageResponse.Formatter)response.GetValue("product");
                Product product = new Product(productFormat.Dictionary);
                product = this.Products.Find(p => p.Uuid == product.Uuid);

                if (product != null)
                {
                    product.InstallState = InstallState.CheckedOut;

                    Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Checked out {0} - {1}.", product.Name, DateTime.Now);
                }
            }
        }

        private void CheckedInLicense(MessageResponse response)
        {
            // Two flags summarise the scan: foundCheckedIn becomes true when any qualifying
            // product has a "license_{uuid}_uuid" value, and foundProductReturned when that
            // product is the response's "product_uuid". Example: qualifying A and B both have uuid
            // values and product_uuid is A, so both flags end true and housekeeping starts once,
            // for B; if neither has a value, both fallbacks below run.
            bool foundCheckedIn = false;
            bool foundProductReturned = false;

            // Runs before the scan, so a product it moves to Installed already passes the
            // Available/Installed filter of the loop.
            this.ProcessCheckInLicensed(response);

            if (null != this.Products)
            {
                foreach (Product product in this.Products)
                {
                    Boolean productEnabled = product.ProductPermission == ProductPermission.Enabled || product.ProductPermission == ProductPermission.OnDemand;
                    if ((product.InstallState == InstallState.Available || product.InstallState == InstallState.Installed) && productEnabled)
                    {
                        string key = String.Format("license_{0}_uuid", product.Uuid);
                        if (response.GetValue(key) != null)
                        {
                            foundCheckedIn = true;
                            if (product.Uuid == response.GetString("product_uuid"))
                                foundProductReturned = true;
                            else
                                this.DoHousekeepingWork();
                        }
                    }
                }
            }

            // Missing per-product values fall back to CheckedInLicensedNotFound, which only moves
            // the response's product to Installed; a missing match for product_uuid turns
            // background mode off and starts housekeeping through ProductToDeactivateNotFound.
            if (!foundCheckedIn)
                CheckedInLicensedNotFound(response);

            if (!foundProductReturned)
                this.ProductToDeactivateNotFound();
        }

        private void ProcessCheckInLicensed(MessageResponse response)
        {
            // Background mode is switched off on every call, before the response is examined.
            this.connectionController.BackgroundConnection = false;

            // When "product_license_status" is present and the response's product is cached,
            // Success sets Installed, Failure logs a localised message with the vendor name,
            // AlreadyCheckedIn and NotCheckedOut change nothing, and housekeeping starts in each
            // of these cases. When the status key is absent, CheckinLicensedNotFound handles the
            // response instead.
            if (response.GetValue("product_license_status") != null)
            {
                CheckInLicenseStatus licenseCheckInStatus = response.GetEnum<CheckInLicenseStatus>("product_license_status", CheckInLicenseStatus.NotAvailable);

                if (response.GetValue("product") != null)
                {
                    MessageResponse.Formatter productFormat = (MessageResponse.Formatter)response.GetValue("product");
                    Product product = new Product(productFormat.Dictionary);
                    Product productCheckedIn = this.Products.Find(p => p.Uuid == product.Uuid);

                    if (productCheckedIn != null)
                    {
                        switch (licenseCheckInStatus)
                        {
                            case CheckInLicenseStatus.Success:
                                {
                                    productCheckedIn.InstallState = InstallState.Installed;
                                }

                                break;

                            case CheckInLicenseStatus.AlreadyCheckedIn:
                            case CheckInLicenseStatus.NotCheckedOut:
                                break;

                            case CheckInLicenseStatus.Failure:
                                {
                                    string message = String.Format("Checkin licenses failed for product: '{0}' in {1}".Localize(), productCheckedIn.Name, FlexVersionInfo.LicensingVendorName);

                                    Logger.Add(Severity.Informational, EventType.ApplicationEvent, message);
                                }

                                break;
                        }

                        this.DoHousekeepingWork();
                    }
                }
            }
            else
            {
                CheckinLicensedNotFound(response);
            }
        }

        private void CheckinLicensedNotFound(MessageResponse response)
        {
            // Used when the response has no top-level check-in status: it reads the per-product
            // "license_{uuid}_status" of the response's product, but only if that cached product
            // is Available or Installed. NotAvailable, the default for a missing value, changes
            // nothing yet still triggers housekeeping, as do AlreadyCheckedIn and NotCheckedOut.
            if (response.GetValue("product") == null)
                return;

            MessageResponse.Formatter productFormatt = (MessageResponse.Formatter)response.GetValue("product");
            Product productCheckedIn = new Product(productFormatt.Dictionary);
            productCheckedIn = this.Products.Find(p => p.Uuid == productCheckedIn.Uuid);

            if (productCheckedIn != null)
            {
                if ((productCheckedIn.InstallState == InstallState.Available || productCheckedIn.InstallState == InstallState.Installed))
                {
                    CheckInLicenseStatus licenseCheckInStatus = response.GetEnum<CheckInLicenseStatus>(String.Format("license_{0}_status", productCheckedIn.Uuid), CheckInLicenseStatus.NotAvailable);

                    switch (licenseCheckInStatus)
                    {
                        case CheckInLicenseStatus.Success:
                            {
                                productCheckedIn.InstallState = InstallState.Installed;
                            }

                            break;

                        case CheckInLicenseStatus.AlreadyCheckedIn:
                        case CheckInLicenseStatus.NotCheckedOut:
                        case CheckInLicenseStatus.NotAvailable:
                            break;

                        case CheckInLicenseStatus.Failure:
                            {
                                string message = String.Format("Checkin licenses failed for product: '{0}' in {1}", productCheckedIn.Name, FlexVersionInfo.LicensingVendorName);

                                Logger.Add(Severity.Informational, EventType.ApplicationEvent, message);
                            }

                            break;
                    }

                    this.DoHousekeepingWork();
                }
            }
        }

        private void CheckedInLicensedNotFound(MessageResponse response)
        {
            // Products in any other state, such as CheckedOut, are left untouched: Available
            // becomes Installed and Installed stays Installed. A response without "product", or
            // with a product not in the cache, changes nothing.
            if (response.GetValue("product") != null)
            {
                MessageResponse.Formatter productFormat = (MessageResponse.Formatter)response.GetValue("product");
                Product productCheckedIn = new Product(productFormat.Dictionary);
                Product product = this.Products.Find(p => p.Uuid == productCheckedIn.Uuid);

                if (product != null)
                {
                    if ((product.InstallState == InstallState.Available || product.InstallState == InstallState.Installed))
                    {
                        product.InstallState = InstallState.Installed;
                    }
                }
            }
        }

        private void ProductToDeactivateNotFound()
        {
            // Reached when the check-in scan did not find the response's product among products
            // with a license value; it ends background mode and queues a revalidation.
            this.connectionController.BackgroundConnection = false;
            this.DoHousekeepingWork();

            Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Last used product was not found - {0}", 0);
        }

        private void CheckedInLicenses(MessageResponse response)
        {
            // Walks every cached product, not only eligible ones, reading its
            // "license_{uuid}_status". Success sets Installed and logs, Failure logs with the
            // vendor name, and NotAvailable, the default when a product has no status in the
            // response, leaves the product as it is. Products must be non-null, since the foreach
            // dereferences it.
            foreach (Product product in this.Products)
            {
                CheckInLicensesStatus licensesCheckInStatus = response.GetEnum<CheckInLicensesStatus>(String.Format("license_{0}_status", product.Uuid), CheckInLicensesStatus.NotAvailable);

                switch (licensesCheckInStatus)
                {
                    case CheckInLicensesStatus.Success:
                        {
                            product.InstallState = InstallState.Installed;

                            Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Successfully checked-in all licenses in-use for host: '{1}' - {2}.", product.Name, response.GetValue("host_uuid"), DateTime.Now);
                        }

                        break;

                    case CheckInLicensesStatus.Failure:
                        {
                            string message = String.Format(("Checkin licenses failed for product: '{0}' in {1}"), product.Name, FlexVersionInfo.LicensingVendorName);
                            Logger.Add(Severity.Informational, EventType.ApplicationEvent, message);
                        }

                        break;
                }
            }
        }

        private void LoggedOn(MessageResponse response)
        {
            // A missing "status" counts as Failed. Succeeded hands over to LogonCalled;
            // ConfirmationRequired sets WaitingForServerRestartConfirmation on the shared
            // controller, which DoWork's Checkout branch consults; any other status does nothing.
            LogonStatus logonStatus = response.GetEnum<LogonStatus>("status", LogonStatus.Failed);

            if (logonStatus == LogonStatus.Succeeded)
            {
                LogonCalled(response);
            }

            if (logonStatus == LogonStatus.ConfirmationRequired)
                this.connectionController.WaitingForServerRestartConfirmation = true;
        }

        private void LogonCalled(MessageResponse response)
        {
            // With a client present and a successful response, every request queued at this moment
            // is dequeued and handed to SessionContextError.Execute, then the method returns. The
            // loop count is taken once up front, so with three queued requests exactly three are
            // dequeued even if more arrive meanwhile. Only without a client or with a failed
            // status does ExecuteListLicenses run instead.
            Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Session Context ready.");

            // Session validity/context check ...
            if (null != this.connectionController.LicenseManagerClient)
            {
                if (response.Status.IsSuccess())
                {
                    for (int count = this.requests.Count; count > 0; count--)
                    {
                        ClientOptions curRequest = this.requests.Dequeue();
                        SessionContextError.Execute(curRequest);
                    }

                    return;
                }
            }

            this.ExecuteListLicenses();
        }

        private void ExecuteListLicenses()
        {
            // Dequeues requests, logging each message's attribute keys but not their values, and
            // starts the BackgroundWorker with a request once the worker is idle, then stops.
            // Checkout, CheckIn and CheckinLicenses go back to the tail followed by a new
            // ListLicenses and the queue head is taken instead: with an otherwise empty queue and
            // a Checkout, the queue becomes [Checkout, ListLicenses], the Checkout is taken back
            // out and [ListLicenses] remains.
            while (this.requests.Count > 0)
            {
                ClientOptions innerRequest = this.requests.Dequeue();

                if (innerRequest.Message != null)
                {
                    foreach (object attribute in innerRequest.Message)
                    {
                        DictionaryEntry entry = (DictionaryEntry)attribute;
                        Logger.Add(Severity.Informational, EventType.ApplicationEvent, "{0}", entry.Key.ToString());
                    }

                    Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Session Context: Executing request for '{0}'!", innerRequest.Type);
                }
                else
                {
                    Logger.Add(Severity.Informational, EventType.ApplicationEvent, "Session Context: Executing request for '{0}'!", innerRequest.Type);
                }

                if (innerRequest is LicenseManager.Messages.Checkout || innerRequest is LicenseManager.Messages.CheckIn || innerRequest is LicenseManager.Messages.CheckinLicenses)
                {
                    this.requests.Enqueue(innerRequest);

                    ClientOptions listLicenses = new LicenseManager.Messages.ListLicenses(false, false);
                    this.requests.Enqueue(listLicenses);
                    innerRequest = this.requests.Dequeue();
                }

                // The busy check and the flag change happen under requestLock, and the flag is set
                // before RunWorkerAsync so a timer tick sees the worker as busy.
                lock (this.requestLock)
                {
                    if (!this.isBackgroundWorkerRunning)
                    {
                        this.isBackgroundWorkerRunning = true;
                        this.backgroundWorker.RunWorkerAsync(innerRequest);
                        break;
                    }
                }
            }
        }

        private void LoggedOff(MessageResponse response)
        {
            // LoggedOut handlers run before ClearRequestsQueues, so any request a handler queues
            // in response is discarded along with the rest.
            LoggedOutEventArgs eventArgs = new LoggedOutEventArgs();

            eventArgs.Message = AuthenticationContext.CurrentAuthenticationContext.Clear();
            this.OnLoggedOut(eventArgs);
            this.ClearRequestsQueues();
        }

        private void ShowTos(MessageResponse response)
        {
            // Acceptance is reset before the text is shown, so an InvalidTOSId failure arriving
            // afterwards leads to another ViewTermsOfService rather than AcceptTermsOfService. A
            // "message_encoding" of exactly "base64" sends the message through
            // Utilities.ConvertBase64ToString; any other or missing encoding passes the text
            // through unchanged. The text is stored in NewTermsOfServiceText before
            // DisplayTermsOfService is raised.
            AuthenticationContext.CurrentAuthenticationContext.TermsOfServiceAccepted = false;
            DisplayTermsOfServiceEventArgs eventArgs = new DisplayTermsOfServiceEventArgs();

            if (response.GetString("message_encoding") == "base64")
            {
                eventArgs.Message = Utilities.ConvertBase64ToString(response.GetString("message"));
            }
            else
            {
                eventArgs.Message = response.GetString("message");
            }

            this.NewTermsOfService = true;
            this.NewTermsOfServiceText = eventArgs.Message;
            this.OnDisplayTermsOfService(eventArgs);
        }

        private void AcceptedTos(MessageResponse response)
        {
            // The context is marked accepted first, so the conditional below picks its first
            // branch and the event arguments carry true; NewTermsOfService is cleared so
            // FinishViewTermsOfService then reports no pending change.
            AuthenticationContext.CurrentAuthenticationContext.TermsOfServiceAccepted = true;
            this.NewTermsOfService = false;

            string accepted = AuthenticationContext.CurrentAuthenticationContext.TermsOfServiceAccepted ? "is" : "is not";

            AcceptedTermsOfServiceEventArgs eventArgs = new AcceptedTermsOfServiceEventArgs(AuthenticationContext.CurrentAuthenticationContext.TermsOfServiceAccepted);
            eventArgs.Message = String.Format(("You {0} accepted the agreement."), accepted);

            this.OnAcceptedTermsOfService(eventArgs);
        }

        private void PoolList(MessageResponse response)
        {
            // The list from the response replaces LicensePools as a whole rather than being merged
            // with earlier entries.
            this.LicensePools = response.GetObjectList<LicensePool>("pools");
        }

        private void PoolUserApproved(MessageResponse response)
        {
        }

        private void PoolUserDenied(MessageResponse response)
        {
        }

        private void PoolUserRemoved(MessageResponse response)
        {
        }

        private void PoolRenamed(MessageResponse response)
        {
        }

        private void NewPoolKeyCreated(MessageResponse response)
        {
        }

        private void PoolJoined(MessageResponse response)
        {
        }

        private void PoolUnsubscribed(MessageResponse response)
        {
        }

        private void PoolOptsSet(MessageResponse response)
        {
        }

        #endregion
    }
}
