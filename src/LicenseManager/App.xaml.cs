using System.Windows;

namespace LicenseManager
{
    /// <summary>
    /// The program: opens the main window, whose constructor starts the licensing core.
    /// </summary>
    public partial class App : Application
    {
    }
}
