/*
 * Lists the states a license import can be in.
 */
namespace LicenseServices
{
	public enum LicenseImportState
	{
		/// <summary>
		/// As the first member, Invalid is zero and therefore the enum's default value.
		/// </summary>
		Invalid,
		Pending,
		Failed,
		Imported
	}
}
