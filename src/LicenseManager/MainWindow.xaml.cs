/*
 * Runs the main window of a single-instance license manager. The constructor claims a named system
 * mutex and shuts the application down if another process holds it; otherwise it builds the UI and
 * subscribes to LicensingAssistant events. Authentication and logout toggle the log-out button on
 * the UI thread, toolbar handlers open fresh pages or modal dialogs whose results go back to the
 * assistant, and closing shuts the assistant down before releasing the mutex.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using LicenseServices;
using LicenseManager;
using LicenseManager.Dialogs;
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
            // Asks for initial ownership; if another process already holds this name, ownership is
            // not granted here and the zero-timeout wait below returns false at once.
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
            // Assistant events may be raised off the UI thread, so the handler re-posts itself to
            // the dispatcher and the button is only touched on the UI thread.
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
                // The assistant is shut down before the mutex is released, so a new instance
                // cannot start while this one is still tearing down; any exception is swallowed so
                // that closing carries on.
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
        private void UIExitButton(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void UIImportLicensesButton(object sender, RoutedEventArgs e)
        {
            MainFrame.Navigate(new ImportLicensePage());
        }
        private void UISettingsButton(object sender, RoutedEventArgs e)
        {
            MainFrame.Navigate(new SettingsPage());
        }
        private void UIRenamePoolButton(object sender, RoutedEventArgs e)
        {
            LicensePoolAdministrationInterface pool = LicensingAssistant.Instance.PoolAdministrationInterface;
            // A null administration interface means no pool is selected, so the user is warned and
            // nothing is renamed.
            if (pool == null)
            {
                MessageBox.Show(LicenseManager.Resources.Strings.ErrorSelectPool, LicenseManager.Resources.Strings.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            RenamePoolDialog dialog = new RenamePoolDialog(pool.InterfaceInformation.Name) { Owner = this };
            // Only an OK result applies the new name, which is read from the dialog's text box and
            // keyed by the pool's Id.
            if (dialog.ShowDialog() == true)
            {
                LicensingAssistant.Instance.NamePool(pool.InterfaceInformation.Id, dialog.PoolNameBox.Text);
            }
        }
        private void UILeavePoolButton(object sender, RoutedEventArgs e)
        {
            LeavePoolDialog dialog = new LeavePoolDialog { Owner = this, DataContext = LicensingAssistant.Instance.LicensePools };
            if (dialog.ShowDialog() == true)
            {
                // Assumes a pool is selected in the combo box whenever the dialog returns true.
                LicensingAssistant.Instance.LeavePool(((LicensePool)dialog.PoolComboBox.SelectedItem).Id);
            }
        }
        #endregion
    }
}
