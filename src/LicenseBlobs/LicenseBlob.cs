using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace LicenseBlobs
{
	internal class LicenseBlob
	{
		private const uint X509AsnEncoding = 1u;

		private const uint Pkcs7AsnEncoding = 65536u;

		private const uint RsaCspPublicKeyBlob = 19u;

		private const uint X509PublicKeyInfo = 8u;

		private const int KeyExchange = 1;

		private const int SignatureKey = 2;

		private const byte PublicKeyBlobType = 6;

		private const byte CurrentBlobVersion = 2;

		private const uint RsaKeyExchangeAlgorithm = 41984u;

		private const uint RsaSignAlgorithm = 9216u;

		private static uint defaultExponent;

		private object publicKey;

		private object keyData;

		private object signature;

		private uint keySize;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static LicenseBlob()
		{
			defaultExponent = 65537u;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		public uint GetKeySize()
		{
			return 0u;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		public byte[] GetPublicKey()
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		public byte[] GetKeyData()
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		public byte[] GetSignature()
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LicenseBlob(string source)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static byte[] DecodeInput(object source)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool TryDecodeKeyInfo(byte[] data)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool TryDecodeRsaKey(byte[] data)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool TryDecodeSignedData(byte[] data)
		{
			return true;
		}
	}
}
