/*
 * Declares the Win32 calls and the SYSTEMTIME layout needed to read a registry key's last write
 * time and format it as text. A caller opens a key with RegOpenKeyEx and fills a FILETIME through
 * RegQueryInfoKey. It then converts that value with FileTimeToSystemTime, renders the SystemTime
 * with GetDateFormatA and GetTimeFormatA, and releases the handle with RegCloseKey.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace RegistryInterop
{
	internal class NativeTimeInterop
	{
		/// <summary>
		/// The fields must keep this order and width, because the struct maps field by field onto
		/// the native SYSTEMTIME; each is marshaled as an unsigned 16-bit value.
		/// </summary>
		public struct SystemTime
		{
			[MarshalAs(UnmanagedType.U2)]
			public short Year;

			[MarshalAs(UnmanagedType.U2)]
			public short Month;

			[MarshalAs(UnmanagedType.U2)]
			public short DayOfWeek;

			[MarshalAs(UnmanagedType.U2)]
			public short Day;

			[MarshalAs(UnmanagedType.U2)]
			public short Hour;

			[MarshalAs(UnmanagedType.U2)]
			public short Minute;

			[MarshalAs(UnmanagedType.U2)]
			public short Second;

			[MarshalAs(UnmanagedType.U2)]
			public short Milliseconds;
		}

		public static UIntPtr HandleLimit = new UIntPtr(2147483650u);

		public static int InitialStatus = 0;

		public static int ReadyFlag = 1;

		public static uint ResultCount = 0u;

		public static uint MaskValue = 127u;

		/// <summary>
		/// CharSet.Auto marshals subKey as a wide string and binds the W entry point on Windows
		/// NT-based systems.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Auto)]
		public static extern int RegOpenKeyEx(UIntPtr hKey, string subKey, int options, int samDesired, out UIntPtr result);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int RegCloseKey(UIntPtr hKey);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int RegQueryInfoKey(UIntPtr hKey, StringBuilder keyClass, ref uint keyClassLength, IntPtr reserved, out uint subKeyCount, out uint maxSubKeyLength, out uint maxClassLength, out uint valueCount, out uint maxValueNameLength, out uint maxValueLength, out uint securityDescriptorLength, [In] [Out] ref System.Runtime.InteropServices.ComTypes.FILETIME lastWriteTime);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool FileTimeToSystemTime([In] ref System.Runtime.InteropServices.ComTypes.FILETIME fileTime, out SystemTime systemTime);

		/// <summary>
		/// No CharSet is given, so strings marshal as ANSI, which matches these A entry points.
		/// </summary>
		[DllImport("kernel32.dll")]
		public static extern int GetDateFormatA(uint locale, uint flags, ref SystemTime date, string format, StringBuilder dateText, int dateTextLength);

		[DllImport("kernel32.dll")]
		public static extern int GetTimeFormatA(uint locale, uint flags, ref SystemTime time, string format, StringBuilder timeText, int timeTextLength);
	}
}
