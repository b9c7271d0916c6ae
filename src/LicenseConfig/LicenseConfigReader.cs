using System.Xml.Linq;
using Core;
using LicenseServices;

namespace LicenseConfig
{
	internal class LicenseConfigReader : ImportStep
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ProcessResponse(LicenseServiceProvider provider, XElement element, ISessionLogger logger)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public LicenseConfigReader()
		{
		}
	}
}
