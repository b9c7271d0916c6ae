/*
 * Lets the user paste license entries, validates them and queues them for import into the
 * currently selected pool through LicensingAssistant, reporting the outcome in a status line. On
 * load the list is bound to the assistant's import statuses, so queued imports show up there.
 * ImportLicensesFormatRule runs the same parser as a WPF validation rule, so the input can be
 * flagged before the import button is pressed.
 */
using System.Windows;
using System.Windows.Controls;
using LicenseServices;
using System.Windows.Media.Animation;

namespace LicenseManager.Pages
{
    /// <summary>
    /// Interaction logic for ImportLicensePage.xaml
    /// </summary>
    public partial class ImportLicensePage : Page
    {
        #region Properties
        public string ImportLicensesString { get; set; }
        #endregion
        #region TaskDialogs
        #endregion
        #region Worker Threads
        #endregion
        #region Startup
        public ImportLicensePage()
        {
            InitializeComponent();
        }
        #endregion
        #region UI Events
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            LicenseList.ItemsSource = LicensingAssistant.Instance.LicenseImportStatuses;
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            ImportLicensesResult result = ImportLicensesRouting.ValidateLicensesAddString(LicenseInput.Text);
            LicensePoolAdministrationInterface pool = LicensingAssistant.Instance.PoolAdministrationInterface;
            // Parse errors are reported ahead of a missing pool, and the message shown is the
            // error's HelpLink text.
            if (!result.Success)
            {
                StatusText.Text = result.Error.HelpLink;
            }
            else if (pool == null)
            {
                StatusText.Text = LicenseManager.Resources.Strings.ErrorSelectPool;
            }
            else
            {
                LicensingAssistant.Instance.ImportLicenses(pool.InterfaceInformation.Id, result.LicenseIds);
                // For example, three parsed ids going into a pool named Main give "3 license(s)
                // queued for import into pool 'Main'."
                StatusText.Text = string.Format("{0} license(s) queued for import into pool '{1}'.".Localize(), result.LicenseIds.Count, pool.InterfaceInformation.Name);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Only clears the input text; imports that are already queued are not touched.
            LicenseInput.Clear();
        }
        #endregion
    }
}

namespace LicenseManager
{
    class ImportLicensesFormatRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Empty or whitespace input fails with a hint about the expected "Name,Id" format
            // instead of being parsed.
            if (string.IsNullOrWhiteSpace((string)value))
            {
                return new ValidationResult(false, "Add \"Name,Id\" values to License Import box.");
            }
            else
            {
                var aSaveResult = LicenseManager.ImportLicensesRouting.ValidateLicensesAddString((string)value);
                if (aSaveResult.Success == true)
                {
                    return new ValidationResult(true, null);
                }
                else
                {
                    // Failures that carry error info surface its HelpLink text; others fall back
                    // to a translated generic message.
                    if (aSaveResult.HasErrorInfo)
                    {
                        return new ValidationResult(false, aSaveResult.Error.HelpLink);
                    }
                    else
                    {
                        return new ValidationResult(false, TranslationManager.GetTranslation("567q", "Failed Validation: All: Null value."));
                    }
                }
            }
        }
    }
}
