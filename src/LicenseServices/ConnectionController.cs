namespace LicenseServices
{
    using System.ComponentModel;
    using System.Net.NetworkInformation;
    using LicenseClient;

    /// <summary>
    /// The connection to the licensing service: its client and the state of the network.
    /// </summary>
    public class ConnectionController : INotifyPropertyChanged
    {
        #region fields

        /// <summary>
        /// The one connection controller.
        /// </summary>
        private static ConnectionController instance;

        /// <summary>
        /// Whether the network is available.
        /// </summary>
        private bool isNetworkAvailable;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionController"/> class.
        /// </summary>
        private ConnectionController()
        {
            this.LicenseManagerClient = new LicenseManagerClient();
            this.isNetworkAvailable = NetworkInterface.GetIsNetworkAvailable();
            NetworkChange.NetworkAvailabilityChanged += this.NetworkChange_NetworkAvailabilityChanged;
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the one connection controller, made at its first use.
        /// </summary>
        public static ConnectionController Instance
        {
            get
            {
                lock (typeof(ConnectionController))
                {
                    if (instance == null)
                        instance = new ConnectionController();

                    return instance;
                }
            }
        }

        /// <summary>
        /// Gets the client of the licensing service.
        /// </summary>
        public LicenseManagerClient LicenseManagerClient { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the network is available.
        /// </summary>
        public bool IsNetworkAvailable
        {
            get
            {
                return this.isNetworkAvailable;
            }

            private set
            {
                if (this.isNetworkAvailable != value)
                {
                    this.isNetworkAvailable = value;
                    this.OnPropertyChanged("IsNetworkAvailable");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the connection runs in the background.
        /// </summary>
        public bool BackgroundConnection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the license server asked to confirm its restart.
        /// </summary>
        public bool WaitingForServerRestartConfirmation { get; set; }

        #endregion

        #region event handlers

        /// <summary>
        /// Occurs when a property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="info">The property's name.</param>
        protected void OnPropertyChanged(string info)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// Takes the new availability of the network.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="NetworkAvailabilityEventArgs"/> instance containing the event data.</param>
        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            this.IsNetworkAvailable = e.IsAvailable;
        }

        #endregion
    }
}
