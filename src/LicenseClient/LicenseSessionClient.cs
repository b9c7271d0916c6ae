/*
 * Keeps the client-side state of a license session and reports changes to listeners. The class is
 * mostly private fields read through getters; a few setters raise PropertyChanged only when the
 * value actually changes. Static lookup data is built once in the static constructor. ClearSession
 * resets the per-instance session fields and bumps a generation counter shared by every instance.
 * The namespaces below add an exception type, read-only event data about the authentication
 * outcome and terms of service, and two import steps that override ProcessResponse.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Net.Security;
using System.Windows;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Drawing.Drawing2D;
using Bootstrap;

namespace LicenseClient
{   
    /// <summary>
    /// Implements INotifyPropertyChanged so listeners can react when the connection state, license
    /// key or product list is replaced through its setter.
    /// </summary>
    internal class LicenseSessionClient : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Assigned once in the static constructor and shared by every instance.
        /// </summary>
        private static object s_sessionTag;
        /// <summary>
        /// Starts at 2 and goes up by one on each ClearSession call on any instance, so it counts
        /// resets across the whole process rather than per client.
        /// </summary>
        private static int s_sessionGeneration;
        /// <summary>
        /// Has exactly 16 keys, the characters '0'–'9' and lowercase 'a'–'f'; an uppercase digit
        /// such as 'A' is not a key and will not be found.
        /// </summary>
        private static Dictionary<char, string> s_hexDigitMap;

        /// <summary>
        /// These object-typed session fields start as null and ClearSession sets them back to null,
        /// so code that reads them must allow for null after a reset.
        /// </summary>
        private object _connection;
        private object _request;
        private object _response;
        private object _sessionElement;
        private object _licenseElement;
        private object _productElement;
        private object _termsElement;
        private object _userElement;
        private object _machineElement;
        private object _settingsElement;
        private object _newPassword;
        private bool _isLoggedOut;
        private object _password;
        /// <summary>
        /// ClearSession sets this to true, whereas it resets the other flags to false.
        /// </summary>
        private bool _isFirstAttempt;
        private bool _isBusy;
        private int _attemptCount;
        private bool _useGeneratedPassword;
        private object _dispatcher;

        #endregion

        #region Certificate Validation

        /// <summary>
        /// Accepts the server only when no SSL policy error was reported; any single error, such as
        /// a name mismatch or an untrusted chain, makes it return false.
        /// </summary>
        private static bool ValidateServerCertificate(object sender, object certificate, object chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        #endregion

        #region GetServerUrl

        private string _serverUrl;

        public string GetServerUrl()
        {
            return _serverUrl;
        }
        #endregion

        #region GetClientId
        
        private string _clientId;
        
        public string GetClientId()
        {
            return _clientId;
        }
        #endregion

        #region GetProductKey

        private string _productKey;

        public string GetProductKey()
        {
            return _productKey;
        }
        #endregion

        #region GetUserName
        
        private string _userName;

        public string GetUserName()
        {
            return _userName;
        }
        #endregion

        #region IsSessionValid / SetConnected
        
        private bool _isSessionValid = false;
        
        public bool IsSessionValid()
        {
            return _isSessionValid;
        }

        public void SetConnected(bool value)
        {
    			// The equality guard means setting the same value twice raises only one
    			// notification.
    			if(_isSessionValid != value)
    			{
			        _isSessionValid = value;
    				// Listeners match on this property-name string, so it must stay consistent
    				// with what they subscribe to.
    				OnPropertyChanged(Bootstrapper.om(13559));
    			}
        }
        #endregion

        #region GetLicenseKey / SetMachineId
        
        private string _licenseKey = "";
        
        public string GetLicenseKey()
        {
            return _licenseKey;
        }

        /// <summary>
        /// Writes _licenseKey, the field that GetLicenseKey returns.
        /// </summary>
        public void SetMachineId(string value)
        {
    			// String inequality compares by value; since the field starts as "", setting ""
    			// raises nothing, while setting null does.
    			if(_licenseKey != value)
    			{
			        _licenseKey = value;
    				OnPropertyChanged(Bootstrapper.om(13622));
    			}
        }
        #endregion

        #region HasTermsAccepted
        
        /// <summary>
        /// Reports true until something else changes it; ClearSession leaves it as it is.
        /// </summary>
        private bool _termsAccepted = true;
        
        public bool HasTermsAccepted()
        {
            return _termsAccepted;
        }
        #endregion

        #region CanRetry
        
        private bool _canRetry = true;
        
        public bool CanRetry()
        {
            return _canRetry;
        }
        #endregion

        #region GetRetryCount
        
        private int _retryCount = 0;
        
        public int GetRetryCount()
        {
            return _retryCount;
        }
        #endregion

        #region GetErrorCode
        
        private int _errorCode = 0;
        
        public int GetErrorCode()
        {
            return _errorCode;
        }
        #endregion

        #region IsOnline
        
        private bool _isOnline = false;
        
        public bool IsOnline()
        {
            return _isOnline;
        }
        #endregion

        #region Products
        
        /// <summary>
        /// Starts as an empty list, but ClearSession sets it to null, so callers of GetProducts
        /// must handle null after a reset.
        /// </summary>
        private List<LicenseServices.Product> _products = new List<LicenseServices.Product>();
        
        public List<LicenseServices.Product> GetProducts()
        {
            return _products;
        }

        internal void SetProducts(List<LicenseServices.Product> value)
        {
    			// This compares references, so passing back the same list after changing its
    			// contents raises no notification.
    			if(_products != value)
    			{
			        _products = value;
    				OnPropertyChanged(Bootstrapper.om(14033));
    			}
        }
        #endregion

        #region Logger
        
        /// <summary>
        /// Set by the constructor and set to null by ClearSession, so GetLogger returns null once
        /// the session is cleared.
        /// </summary>
        private LicenseServices.ISessionLogger _logger;
        
        public LicenseServices.ISessionLogger GetLogger()
        {
            return _logger;
        }
        #endregion

        #region PropertyChanged & OnPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(String propertyName)
        {
            // Skips raising the event when nothing has subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Runs once, before the type is first used, so every instance shares the tag and the map.
        /// </summary>
        static LicenseSessionClient()
        {
            s_sessionTag = Bootstrapper.om(16342);
            s_sessionGeneration = 2;

            // Dictionary.Add throws on a duplicate key; the 16 keys added here are all distinct,
            // so the build always completes.
            var hexDigitMap = new Dictionary<char, string>();
            hexDigitMap.Add('0', Bootstrapper.om(16406));
            hexDigitMap.Add('1', Bootstrapper.om(16442));
            hexDigitMap.Add('2', Bootstrapper.om(16478));
            hexDigitMap.Add('3', Bootstrapper.om(16514));
            hexDigitMap.Add('4', Bootstrapper.om(16550));
            hexDigitMap.Add('5', Bootstrapper.om(16586));
            hexDigitMap.Add('6', Bootstrapper.om(16622));
            hexDigitMap.Add('7', Bootstrapper.om(16658));
            hexDigitMap.Add('8', Bootstrapper.om(16694));
            hexDigitMap.Add('9', Bootstrapper.om(16730));
            hexDigitMap.Add('a', Bootstrapper.om(16766));
            hexDigitMap.Add('b', Bootstrapper.om(16802));
            hexDigitMap.Add('c', Bootstrapper.om(16838));
            hexDigitMap.Add('d', Bootstrapper.om(16874));
            hexDigitMap.Add('e', Bootstrapper.om(16910));
            hexDigitMap.Add('f', Bootstrapper.om(16946));
            s_hexDigitMap = hexDigitMap;
        }

        /// <summary>
        /// Stores the logger as given; the shown constructor does not check it for null.
        /// </summary>
        public LicenseSessionClient(LicenseServices.ISessionLogger logger)
        {
            this._logger = logger;
        }
        #endregion
        
        #region Session

        public void Configure(LicenseServices.LicenseServiceProvider provider, ActivationFramework.ClientOptions options)
        {
        }

        public void Connect()
        {
        }

        public void Authenticate(string password)
        {
        }

        public void SendCredentials(string userName, string password)
        {
        }

        /// <summary>
        /// Resets the per-instance session fields, including the logger and the product list, but
        /// not the server URL, client id, product key, user name, connection flag or license key.
        /// It assigns the fields directly, so no PropertyChanged event is raised even though the
        /// product list becomes null.
        /// </summary>
        private void ClearSession()
        {
            _isFirstAttempt = true;
            _connection = null;
            _request = null;
            _response = null;
            _sessionElement = null;
            _licenseElement = null;
            _productElement = null;
            _termsElement = null;
            _userElement = null;
            _machineElement = null;
            _settingsElement = null;
            _newPassword = null;
            _password = null;
            _isBusy = false;
            _attemptCount = 0;
            _useGeneratedPassword = false;
            _logger = null;
            _products = null;
            _dispatcher = null;
            _isLoggedOut = false;
            // This counter is shared by every instance; for example, the first reset in the
            // process moves it from 2 to 3.
            ++s_sessionGeneration;
        }

        #endregion
    }
}

#region LicenseServices

namespace LicenseServices
{
    /// <summary>
    /// Offers the three usual exception constructors: no arguments, a message, or a message with an
    /// inner exception.
    /// </summary>
    public class AuthenticationFailedException : Exception
    {
        #region Constructor

        public AuthenticationFailedException()
            : base()
        {
        }

        public AuthenticationFailedException(String message)
            : base(message)
        {
        }

        public AuthenticationFailedException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion
    }
}
#endregion
namespace LicenseServices
{
    /// <summary>
    /// Immutable: the constructor sets all three values and the properties only expose getters.
    /// </summary>
    public class AuthenticationEventArgs : EventArgs
    {
        #region Public Properties

        private bool _isAuthenticated;
        private bool _newTermsOfService;
        private string _newTermsOfServiceText;
        
        public bool NewTermsOfService
        {
            get { return _newTermsOfService; }
        }

        public bool IsAuthenticated
        {
            get { return _isAuthenticated; }
        }

        public string NewTermsOfServiceText
        {
            get { return _newTermsOfServiceText; }
        }
        #endregion

        #region Constructor
        
        /// <summary>
        /// Stores the values without checking them, so NewTermsOfServiceText may be null even when
        /// NewTermsOfService is true.
        /// </summary>
        public AuthenticationEventArgs(bool isAuthenticated, bool newTermsOfService, string newTermsOfServiceText)
        {
            this._isAuthenticated = isAuthenticated;
            this._newTermsOfService = newTermsOfService;
            this._newTermsOfServiceText = newTermsOfServiceText;
        }
        #endregion
    }
}
namespace XmlLicenseHandlers
{
    /// <summary>
    /// Because it derives from Core.ImportStep, it can be used wherever an import step is expected
    /// and is given the provider, the response XML element and the logger.
    /// </summary>
    internal class ProductXmlHandler : Core.ImportStep
    {
        public override void ProcessResponse(LicenseServices.LicenseServiceProvider provider, XElement response, LicenseServices.ISessionLogger logger)
        {
        }
    }
}
namespace SessionHandlers
{
    /// <summary>
    /// Gets the same ProcessResponse inputs as ProductXmlHandler: the provider, the response
    /// element and the logger.
    /// </summary>
    internal class SessionXmlHandler : Core.ImportStep
    {
        public override void ProcessResponse(LicenseServices.LicenseServiceProvider provider, XElement response, LicenseServices.ISessionLogger logger)
        {
        }
    }
}
