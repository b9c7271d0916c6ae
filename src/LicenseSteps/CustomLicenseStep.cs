using System.Xml.Linq;
using ActivationFramework;
using LicenseServices;
using System.Runtime.CompilerServices;

namespace LicenseSteps
{
    internal class CustomLicenseStep : ClientOptions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string ComposeRequest(string element, string typeAttribute, ISessionLogger logger)
            { return null; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ApplyResponse(XElement element, ISessionLogger logger) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Initialize(LicenseServiceProvider service) { }
    }
}
