namespace Core
{
    using System.Xml.Linq;
    using LicenseServices;

    /// <summary>
    /// A step of an import: takes one element of the service's answer into the provider.
    /// </summary>
    public abstract class ImportStep
    {
        /// <summary>
        /// Takes an element of the service's answer into the provider.
        /// </summary>
        /// <param name="provider">The license service provider.</param>
        /// <param name="response">The element.</param>
        /// <param name="logger">The session logger.</param>
        public abstract void ProcessResponse(LicenseServiceProvider provider, XElement response, ISessionLogger logger);
    }
}
