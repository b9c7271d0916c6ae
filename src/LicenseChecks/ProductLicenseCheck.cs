using System.Xml.Linq;
using ActivationFramework;
using LicenseServices;

namespace LicenseChecks
{
	internal class ProductLicenseCheck : ActivationFramework.ClientOptions
	{
		private object keyName;

		private object product;

		private object keyPath;

		private object resolvedKey;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ProductLicenseCheck(string name, Product product, string path)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override string ComposeRequest(string name, string defaultValue, ISessionLogger logger)
		{
			return null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void ApplyResponse(XElement node, ISessionLogger logger)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void Initialize(LicenseServiceProvider provider)
		{
		}
	}
}
