using System.Xml.Linq;
using ActivationFramework;
using LicenseServices;
using System.Runtime.CompilerServices;

namespace LicenseSteps
{
    internal class CustomLicenseStep : ClientOptions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string ResolveValue(string element, string typeAttribute, ISessionLogger logger)
            { return null; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ApplyElement(XElement element, ISessionLogger logger) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeStep(LicenseServiceProvider service) { }
    }
}
