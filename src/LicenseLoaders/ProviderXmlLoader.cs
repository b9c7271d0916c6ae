using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Core;
using LicenseServices;

namespace LicenseLoaders
{
    internal class ProviderXmlLoader : ImportStep
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ProcessResponse(LicenseServiceProvider p, XElement element, ISessionLogger logger) { }
    }
}
