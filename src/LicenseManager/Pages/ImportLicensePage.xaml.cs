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
    }
}

namespace LicenseManager
{
    class ImportLicensesFormatRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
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
