/*
 * Edits application settings through the shared Settings.Default instance. Browsing changes a
 * value in memory only, and Save writes the values to the user settings store. After a Yes
 * confirmation, Reset restores every setting to its declared default and saves at once.
 */
using LicenseManager.Properties;
using System.Windows;
using System.Windows.Controls;

namespace LicenseManager.Pages
{
    public partial class SettingsPage : Page
    {
        private bool _loading = false;
        
        public SettingsPage()
        {
            InitializeComponent();
        }
        
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show(
                LicenseManager.Resources.Strings.MsgResetConfirm,
                LicenseManager.Resources.Strings.MsgConfirmation,
                MessageBoxButton.YesNo, MessageBoxImage.Question);
                
            if (result == MessageBoxResult.Yes)
            {
                // Reset alone changes only the in-memory values; the following Save makes the
                // defaults persist, for example ProhibitModify back to False and UILanguage back
                // to 0.
                Settings.Default.Reset();
                Settings.Default.Save();
            }
        }
        
        private void BrowseFlexExeButton_Click(object sender, RoutedEventArgs e)
        {
            // The dialog opens prefilled with the currently stored path.
            var dialog = new Microsoft.Win32.OpenFileDialog { FileName = Settings.Default.FlexExePath };

            if (dialog.ShowDialog() == true)
            {
                // Cancelling leaves the path unchanged. A chosen path is held only in memory until
                // Save is clicked.
                Settings.Default.FlexExePath = dialog.FileName;
            }
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            Settings.Default.Save();
            MessageBox.Show(
                LicenseManager.Resources.Strings.MsgSaved,
                LicenseManager.Resources.Strings.MsgSuccess,
                MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
