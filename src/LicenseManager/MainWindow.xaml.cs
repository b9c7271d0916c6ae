using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using LicenseServices;
using LicenseManager;
using LicenseManager.Pages;
using System.Windows.Media.Animation;

namespace LicenseManager
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Declarations
        private Mutex mainMutex;
        #endregion
        #region Events
        public MainWindow()
        {
            mainMutex = new Mutex(true, "LicenseManager2");

            if (mainMutex.WaitOne(TimeSpan.Zero, true))
            {
                InitializeComponent();
                LicensingAssistant.Instance.Authentication += Instance_Authentication;
                LicensingAssistant.Instance.TermsOfServiceChanged += Instance_TermsOfServiceChanged;
                LicensingAssistant.Instance.AcceptedTermsOfService += Instance_AcceptedTermsOfService;
                LicensingAssistant.Instance.LoggedOut += Instance_LoggedOut;
            }
            else
            {
                Application.Current.Shutdown();
            }
        }
        #endregion
        #region Handlers
        private void Instance_Authentication(object sender, AuthenticationEventArgs e)
        {
            if (Dispatcher.CheckAccess() == false) Dispatcher.BeginInvoke((Action)(() => { Instance_Authentication(sender, e); }));
            else
            {
                LogOutButton.IsEnabled = true;
            }
        }

        private void Instance_TermsOfServiceChanged(object sender, TermsOfServiceChangedEventArgs e)
        {

        }

        private void Instance_AcceptedTermsOfService(object sender, AcceptedTermsOfServiceEventArgs e)
        {

        }

        private void Instance_LoggedOut(object sender, LoggedOutEventArgs e)
        {
            if (Dispatcher.CheckAccess() == false) Dispatcher.BeginInvoke((Action)(() => { Instance_LoggedOut(sender, e); }));
            else
            {
                LogOutButton.IsEnabled = false;
            }
        }
        #endregion
        #region UI Events
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                LicensingAssistant.Instance.Shutdown();
                mainMutex.ReleaseMutex();
                mainMutex.Close();
                e.Cancel = false;
            }
            catch (Exception)
            {
            }
        }
        private void UILogOutButton(object sender, RoutedEventArgs e)
        {
            LicensingAssistant.Instance.Logout();
        }
        #endregion
    }
}
