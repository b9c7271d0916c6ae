/*
 * Lets the user pick a pool from a combo box and closes with a true dialog result to confirm the
 * choice. A collection view filter hides the personal pool from the list, and the confirm handler
 * refuses to close until a pool is chosen.
 */
using LicenseServices;
using LicenseManager.Properties;
using System.Windows;

namespace LicenseManager.Dialogs
{
    public partial class LeavePoolDialog : Window
    {
        private bool _isInitialized = false;
        
        public LeavePoolDialog()
        {
            InitializeComponent();
            // Note: DataContext will be set later when pools are available
            _isInitialized = true;
        }
        
        private void ActivateButton_Click(object sender, RoutedEventArgs e)
        {
            var selectedPool = PoolComboBox.SelectedItem as LicensePool;
            // With nothing selected, the warning is shown and the dialog stays open, so a true
            // result is only ever set once a pool is selected.
            if (selectedPool == null)
            {
                MessageBox.Show(
                    LicenseManager.Resources.Strings.ErrorSelectPool,
                    LicenseManager.Resources.Strings.ErrorTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }
            
            DialogResult = true;
            Close();
        }
        
        private void PoolSelectionComboBox_Filter(object sender, System.Windows.Data.FilterEventArgs e)
        {
            // Items that are not a LicensePool keep their default acceptance. The personal pool is
            // matched by plain string equality with the PoolNamePersonal resource string.
            if (e.Item is LicensePool poolInfo)
            {
                // Filter out the personal pool
                e.Accepted = poolInfo.Name != LicenseManager.Resources.Strings.PoolNamePersonal;
            }
        }
        
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
