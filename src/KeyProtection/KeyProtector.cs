using System.Runtime.CompilerServices;

namespace KeyProtection
{
	internal class KeyProtector
	{
		private System.Security.Cryptography.RSAParameters rsaParameters;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public KeyProtector()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string EncodeBytes(byte[] data)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string Encrypt(string plainText)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string Decrypt(string cipherText)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string Sign(string data)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string Verify(string data)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string Hash(string data)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ImportKey(string key)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ValidateSignature(string data, string signature, string publicKey)
		{
			return true;
		}
	}
}
