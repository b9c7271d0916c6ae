namespace Bootstrap
{
    using System.Globalization;
    using ActivationFramework.Properties;

    /// <summary>
    /// The string table of the program: strings looked up by number in the core's resources.
    /// </summary>
    internal static class Bootstrapper
    {
        /// <summary>
        /// Gets the string of the given number.
        /// </summary>
        /// <param name="id">The number of the string.</param>
        /// <returns>The string, or null where the table has none.</returns>
        internal static string om(int id)
        {
            return Resources.ResourceManager.GetString(id.ToString(CultureInfo.InvariantCulture), Resources.Culture);
        }
    }
}
