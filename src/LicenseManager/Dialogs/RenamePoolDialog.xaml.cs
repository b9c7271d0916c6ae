/*
 * Asks for a new pool name, prefilled with the current one and fully selected so typing replaces
 * it. Confirm is enabled only while the text is not blank, and Enter in the text box goes to the
 * same confirm handler. The _isInitialized flag keeps TextChanged from validating while the
 * constructor is still setting up the controls.
 */
using System.Windows;
using System.Windows.Input;

namespace LicenseManager.Dialogs
{
    public partial class RenamePoolDialog : Window
    {
        private bool _isInitialized = false;
        
        public RenamePoolDialog(string currentPoolName)
        {
            InitializeComponent();
            
            // Set the current name
            PoolNameBox.Text = currentPoolName;
            
            ValidateAndUpdateButton();
            
            // Mark as initialized and ensure button state
            _isInitialized = true;
            // Overrides the check just above, so the button starts disabled even for a non-blank
            // current name. It becomes enabled on the first edit after initialization.
            ConfirmButton.IsEnabled = false;
            
            // Focus and select text
            PoolNameBox.Focus();
            PoolNameBox.SelectAll();
        }
        
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The blank check is repeated here because this handler is also called directly from
            // the Enter key handler rather than only through the button.
            if (!string.IsNullOrWhiteSpace(PoolNameBox.Text))
            {
                DialogResult = true;
                Close();
            }
        }
        
        private void ValidateAndUpdateButton()
        {
            ConfirmButton.IsEnabled = !string.IsNullOrWhiteSpace(PoolNameBox.Text);
        }
        
        private void NewPoolNameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && ConfirmButton.IsEnabled)
            {
                OkButton_Click(sender, e);
            }
        }
        
        private void NewPoolNameTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Only validate after fully initialized to avoid null reference in constructor
            if (_isInitialized)
            {
                ValidateAndUpdateButton();
            }
        }
        
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
