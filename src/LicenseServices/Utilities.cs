namespace LicenseServices
{
    using System;
    using System.Text;

    /// <summary>
    /// Helpers of the licensing core.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Decodes base64 text into the UTF-8 text it holds.
        /// </summary>
        /// <param name="base64">The base64 text.</param>
        /// <returns>The decoded text.</returns>
        public static string ConvertBase64ToString(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }
}
