using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace NativeInterop
{
	internal class NativeCrypto
	{
		public struct EncodedBlobHeader
		{
			public byte majorVersion;

			public byte minorVersion;

			public short reserved;

			public uint dataLength;

			public uint dataOffset;

			public uint blobSize;

			public uint flags;
		}

		public struct BlobHandles
		{
			public IntPtr dataPointer;

			public int dataHandleCount;

			public IntPtr reservedPointer;

			public int reservedCount;

			public IntPtr extraPointer;

			public int extraCount;
		}

		[DllImport("crypt32.dll", EntryPoint = "CryptDecodeObject")]
		public static extern bool CryptDecodeObject(uint encodingType, uint structType, byte[] encoded, uint encodedLength, uint flags, [In] [Out] byte[] decoded, ref uint decodedLength);

		[DllImport("crypt32.dll", EntryPoint = "CryptDecodeObject")]
		public static extern bool CryptDecodeObject(uint encodingType, uint structType, byte[] encoded, uint encodedLength, uint flags, IntPtr decoded, ref uint decodedLength);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public NativeCrypto()
		{
		}
	}
}
