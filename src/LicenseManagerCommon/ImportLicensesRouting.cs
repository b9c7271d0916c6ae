namespace LicenseManager
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The rules of the license import box: each non-empty line is "Name,Id", the Id a license uuid.
    /// </summary>
    public static class ImportLicensesRouting
    {
        /// <summary>
        /// Validates the text of the import box.
        /// </summary>
        /// <param name="text">The text of the box.</param>
        /// <returns>Success with the license ids, or the error of the first wrong line.</returns>
        public static ImportLicensesResult ValidateLicensesAddString(string text)
        {
            List<string> licenseIds = new List<string>();
            string[] lines = (text ?? String.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

            for (int index = 0; index < lines.Length; index++)
            {
                if (String.IsNullOrWhiteSpace(lines[index]))
                    continue;

                string[] fields = lines[index].Split(',');
                string error = null;
                Guid id;

                if (fields.Length != 2)
                    error = "is not \"Name,Id\"";
                else if (String.IsNullOrWhiteSpace(fields[0]))
                    error = "has no Name";
                else if (String.IsNullOrWhiteSpace(fields[1]))
                    error = "has no Id";
                else if (!Guid.TryParse(fields[1].Trim(), out id))
                    error = "has an Id that is no license uuid";

                if (error != null)
                    return Failure(String.Format("Line {0} {1}.", index + 1, error));

                licenseIds.Add(fields[1].Trim());
            }

            if (licenseIds.Count == 0)
                return Failure("Add \"Name,Id\" values to License Import box.");

            return new ImportLicensesResult(licenseIds, null);
        }

        /// <summary>
        /// Makes the outcome of a wrong text.
        /// </summary>
        /// <param name="message">The message that the rule shows.</param>
        /// <returns>The outcome.</returns>
        private static ImportLicensesResult Failure(string message)
        {
            return new ImportLicensesResult(null, new FormatException(message) { HelpLink = message });
        }
    }

    /// <summary>
    /// The outcome of the import box's rules.
    /// </summary>
    public class ImportLicensesResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportLicensesResult"/> class.
        /// </summary>
        /// <param name="licenseIds">The license ids, where the text is valid.</param>
        /// <param name="error">The error, where it is not; its help link carries the message that the rule shows.</param>
        public ImportLicensesResult(List<string> licenseIds, Exception error)
        {
            this.LicenseIds = licenseIds;
            this.Error = error;
        }

        /// <summary>Gets the license ids of the text.</summary>
        public List<string> LicenseIds { get; private set; }

        /// <summary>Gets the error of the text.</summary>
        public Exception Error { get; private set; }

        /// <summary>Gets a value indicating whether the text is valid.</summary>
        public bool Success
        {
            get { return this.Error == null; }
        }

        /// <summary>Gets a value indicating whether an error tells what is wrong.</summary>
        public bool HasErrorInfo
        {
            get { return this.Error != null && this.Error.HelpLink != null; }
        }
    }
}
