namespace LicenseServices
{
    using ActivationFramework.Properties;

    /// <summary>
    /// Translates the program's texts with the core's resources.
    /// </summary>
    public static class TranslationManager
    {
        /// <summary>
        /// Gets the translation of a text.
        /// </summary>
        /// <param name="key">The key of the text in the resources.</param>
        /// <param name="text">The text, given where the resources have no translation.</param>
        /// <returns>The translation, or the text given.</returns>
        public static string GetTranslation(string key, string text)
        {
            return Resources.ResourceManager.GetString(key, Resources.Culture) ?? text;
        }

        /// <summary>
        /// Gets the translation of a text, the text being its own key.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>The translation, or the text.</returns>
        public static string Localize(this string text)
        {
            return GetTranslation(text, text);
        }
    }
}
