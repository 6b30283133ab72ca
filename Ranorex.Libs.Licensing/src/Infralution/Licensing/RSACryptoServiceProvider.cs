using System;
using System.IO;
using System.Xml;
using System.Security.Cryptography;

namespace Infralution.Licensing {
	/// <summary>
	/// A cut-down RSA implementation modelled on the .NET framework RSACryptoServiceProvider class, restricted
	/// to SHA1 signatures.  Differences include:
	/// <list type="bullet">
	/// <item><description>SignatureAlgorithm is always SHA1 and only SHA1 hashes are supported for signing and verification</description></item>
	/// <item><description>Encrypt and Decrypt use type 02 encryption blocks</description></item>
	/// <item><description>Does not persist keys, does not support arbitrary length blocks</description></item>
	/// </list>
	/// </summary>
	class RSACryptoServiceProvider : AsymmetricAlgorithm {
		/// <summary>
		/// Construct using the given key size
		/// </summary>
		public RSACryptoServiceProvider(int dwKeySize) {
			// Example: 1020 bits gives 127 bytes, and 127 * 8 = 1016 no longer matches, so the
			// size is rejected.
			keySizeInBytes_ = dwKeySize / 8;
			if (keySizeInBytes_ * 8 != dwKeySize) {
				throw new ArgumentException("dwKeySize must be a multiple of 8");
			}
		}

		/// <summary>
		/// The CSP parameters are never used; the key comes from ImportParameters, FromXmlString or
		/// CreateParameters.
		/// </summary>
		public RSACryptoServiceProvider(int dwKeySize, CspParameters parameters) : this(dwKeySize) {
		}
		/// <summary>
		/// Key exchange algorithm
		/// </summary>
		public override string KeyExchangeAlgorithm {
			get { return "RSA-PKCS1-KeyEx"; }
		}

		/// <summary>
		/// Signature algorithm
		/// </summary>
		public override string SignatureAlgorithm {
			get { return "http://www.w3.org/2000/09/xmldsig#rsa-sha1"; }
		}

		/// <summary>
		/// Key size
		/// </summary>
		public override int KeySize {
			get { return keySizeInBytes_ * 8; }
			// The size is fixed at construction because keySizeInBytes_ is readonly and sets the
			// length of every block.
			set { throw new InvalidOperationException("KeySize must be set in constructor"); }
		}
		/// <summary>
		/// Import a key pair from an RSAParameters value
		/// </summary>
		public void ImportParameters(RSAParameters parameters) {
			// Private parts left null make the key public-only, so PrivateTransform throws until a
			// full key is imported.
			Modulus_ = new BigInteger(parameters.Modulus);
			Exponent_ = new BigInteger(parameters.Exponent);
			P_ = parameters.P != null ? new BigInteger(parameters.P) : null;
			Q_ = parameters.P != null ? new BigInteger(parameters.Q) : null;
			DP_ = parameters.DP != null ? new BigInteger(parameters.DP) : null; ;
			DQ_ = parameters.DQ != null ? new BigInteger(parameters.DQ) : null; ;
			InverseQ_ = parameters.InverseQ != null ? new BigInteger(parameters.InverseQ) : null; ;
			D_ = parameters.D != null ? new BigInteger(parameters.D) : null; ;
		}

		/// <summary>
		/// Export the key pair as an RSAParameters value
		/// </summary>
		public RSAParameters ExportParameters(bool includePrivateParameters) {
			// Exporting before any key is set generates a new key pair.
			if (Modulus_ == null) {
				CreateParameters();
			}
			RSAParameters parameters = new RSAParameters() {
				Modulus = Modulus_.getBytes(),
				Exponent = Exponent_.getBytes()
			};
			if (includePrivateParameters) {
				parameters.P = P_.getBytes();
				parameters.Q = Q_.getBytes();
				parameters.DP = DP_.getBytes();
				parameters.DQ = DQ_.getBytes();
				parameters.InverseQ = InverseQ_.getBytes();
				parameters.D = D_.getBytes();
			}
			return parameters;
		}

		/// <summary>
		/// Import the key from an XML string
		/// </summary>
		public override void FromXmlString(string xmlString) {
			// The string is read as an element fragment and must contain the RSAKeyValue element.
			using (XmlTextReader reader = new XmlTextReader(xmlString, XmlNodeType.Element, null)) {
				LicenseUtilities.ReadRSAParameters(this, reader, "RSAKeyValue");
			}
		}

		/// <summary>
		/// Export the key to an XML string
		/// </summary>
		public override string ToXmlString(bool includePrivateParameters) {
			if (Modulus_ == null) {
				CreateParameters();
			}
			using (StringWriter writer = new StringWriter()) {
				using (XmlTextWriter xmlWriter = new XmlTextWriter(writer)) {
					LicenseUtilities.WriteRSAParameters(this, xmlWriter, "RSAKeyValue",
						includePrivateParameters);
				}
				return writer.ToString();
			}
		}

		/// <summary>
		/// Encrypt using a normal type 02 encryption block
		/// </summary>
		public byte[] Encrypt(byte[] rgb, bool fOAEP) {
			if (fOAEP) {
				throw new ArgumentException("OAEP padding not supported", "fOAEP");
			}
			// Encrypting with no key set generates a new key pair first.
			if (Modulus_ == null) {
				CreateParameters();
			}
			// Encryption block looks like: 00 02 PS 00 D
			//	02	block type
			//	PS	non-zero random padding bytes
			//  00  End of random bytes marker
			//  D	data
			int inputLength = keySizeInBytes_ - rgb.Length - 3;
			// Example: a 128-byte key with 20 bytes of data leaves 128 - 20 - 3 = 105 padding
			// bytes; with at least 11 required, data may be at most keySizeInBytes_ - 14 bytes.
			if (inputLength < 11) {
				throw new CryptographicException("Input data too long");
			}
			byte[] encryptedBlock = new byte[keySizeInBytes_];
			encryptedBlock[0] = 0;
			encryptedBlock[1] = 2;
			byte[] randomBytes = new byte[inputLength];
			RNGCryptoServiceProvider generator = new RNGCryptoServiceProvider();
			generator.GetBytes(randomBytes);
			for (int i = 0; i < inputLength; i++) {
				// Padding must hold no zero byte, since Decrypt takes the first zero after the
				// header as the end marker; a zero becomes a position-based value from 1 to 255.
				if (randomBytes[i] == 0) {
					randomBytes[i] = (byte)(i % 255 + 1);
				}
			}
			Array.Copy(randomBytes, 0, encryptedBlock, 2, inputLength);
			// The data is copied to the end of the block, so this zero sits directly before it.
			encryptedBlock[inputLength + 2] = 0;
			Array.Copy(rgb, 0, encryptedBlock, keySizeInBytes_ - rgb.Length, rgb.Length);
			return PublicTransform(encryptedBlock);
		}

		/// <summary>
		/// Decrypt using a normal type 02 encryption block
		/// </summary>
		public byte[] Decrypt(byte[] rgb, bool fOAEP) {
			if (fOAEP) {
				throw new ArgumentException("OAEP padding not supported");
			}
			// rgb must be exactly keySizeInBytes_ long and a private key must be loaded.
			byte[] decryptedBlock = PrivateTransform(rgb);
			if (decryptedBlock[0] != 0 || decryptedBlock[1] != 2) {
				throw new CryptographicException("Invalid Header Bytes");
			}
			// The data starts after the first zero following the header; a block with no such zero
			// is rejected.
			for (int i = 2; i < decryptedBlock.Length - 1; i++) {
				if (decryptedBlock[i] == 0) {
					int dataIndex = i + 1;
					int length = decryptedBlock.Length - dataIndex;
					byte[] s = new byte[length];
					Array.Copy(decryptedBlock, dataIndex, s, 0, length);
					return s;
				}
			}
			throw new CryptographicException("Invalid Padding");
		}

		/// <summary>
		/// Sign SHA1(buffer) using our SHA1 implementation
		/// </summary>
		public byte[] SignData(byte[] buffer, HashAlgorithm halg) {
			// The check is by type, so any other SHA1 implementation is rejected.
			CheckHashAlgorithm(halg);
			byte[] hash = halg.ComputeHash(buffer);
			return SignSHA1Hash(hash);
		}

		/// <summary>
		/// Verify  SHA1(buffer) using our SHA1 implementation
		/// </summary>
		public bool VerifyData(byte[] buffer, HashAlgorithm halg, byte[] signature) {
			CheckHashAlgorithm(halg);
			byte[] hash = halg.ComputeHash(buffer);
			return VerifySHA1Hash(hash, signature);
		}

		/// <summary>
		/// Sign a SHA1 hash value
		/// </summary>
		public byte[] SignHash(byte[] rgbHash, string str) {
			// A null OID is taken as SHA1; any other value must equal the SHA1 OID, ignoring case.
			CheckHashAlgorithmOID(str);
			return SignSHA1Hash(rgbHash);
		}

		/// <summary>
		/// Verify a SHA1 hash value
		/// </summary>
		public bool VerifyHash(byte[] rgbHash, string str, byte[] rgbSignature) {
			CheckHashAlgorithmOID(str);
			return VerifySHA1Hash(rgbHash, rgbSignature);
		}

		/// <summary>
		/// Dispose and free resources
		/// </summary>
		protected override void Dispose(bool disposing) {
			// After disposal, signing, encrypting and exporting generate a new key pair, while
			// decrypting and verifying throw.
			if (disposing) {
				Modulus_ = null;
				Exponent_ = null;
				P_ = null;
				Q_ = null;
				DP_ = null;
				DQ_ = null;
				InverseQ_ = null;
				D_ = null;
			}
		}

		//
		// Private Implementation
		//

		// DER encoding for an SHA1 hash
		private static readonly byte[] SHA1_BYTES = new byte[]{
			 0x30, 0x21, 0x30, 0x09, 0x06, 0x05, 0x2b, 0x0e, 0x03, 0x02, 0x1a,
			 0x05, 0x00, 0x04, 0x14
		};

		// Length of an SHA1 hash
		private const int SHA1_HASH_LENGTH = 20;

		// RSA operation flags
		const int SIGN_RSA = 1;
		const int ENCRYPT_RSA = 2;

		// Helper to test if two byte arrays are equal
		static bool CompareBytes(byte[] a1, int i1, byte[] a2, int i2, int n) {
			// Both ranges must lie within their arrays, or indexing throws.
			int min1 = i1 + n;
			int index1 = i1;
			int index2 = i2;
			while (index1 < min1) {
				if (a1[index1] != a2[index2]) {
					return false;
				}
				index1++;
				index2++;
			}
			return true;
		}

		// Pad data to the given length with leading zeros
		static byte[] PadData(byte[] data, int n) {
			// Data already n bytes or longer is returned as the same array. Example: 126 bytes
			// padded to 128 get two leading zeros.
			if (data.Length >= n) {
				return data;
			}
			byte[] ndata = new byte[n];
			int numPadBytes = n - data.Length;
			for (int i = 0; i < numPadBytes; ++i) {
				ndata[i] = 0;
			}
			Array.Copy(data, 0, ndata, numPadBytes, data.Length);
			return ndata;
		}

		// Check the hash algorithm class
		private static void CheckHashAlgorithm(HashAlgorithm halg) {
			// Accepts only this class or a subclass of it.
			if (!(halg is SHA1CryptoServiceProvider)) {
				throw new ArgumentException("SHA1 is the only supported hash algorithm");
			}
		}

		// Check the hash Algorithm OID
		private static void CheckHashAlgorithmOID(string str) {
			if (str != null && String.Compare(str, CryptoConfig.MapNameToOID("SHA1"), StringComparison.OrdinalIgnoreCase) != 0) {
				throw new ArgumentException("SHA1 is the only supported hash algorithm");
			}
		}

		// Create new RSA parameters when no key has been set.  Use the system CSP with the user key store
		// when running interactively and the machine key store is not requested; otherwise, or if that fails,
		// use the system CSP with the machine key store.
		private void CreateParameters() {
			System.Security.Cryptography.RSACryptoServiceProvider cspProvider = null;
			// The user key store is tried only in interactive sessions not set to use the machine
			// store; any failure falls back to the machine store.
			if (Environment.UserInteractive && !LicenseUtilities.UseMachineKeyStore) {
				try {
					cspProvider = new System.Security.Cryptography.RSACryptoServiceProvider(KeySize);
				}
				catch {
					// The CSP did not work so do not use it
				}
			}
			if (cspProvider == null) {
				// Use a CSPParameters object with the machine store flag set 
				// This will not use the user store which we may not have access to
				CspParameters cspParameters = new CspParameters() {
					Flags = CspProviderFlags.UseMachineKeyStore
				};
				// Failures here are not caught and reach the caller.
				cspProvider = new System.Security.Cryptography.RSACryptoServiceProvider(KeySize, cspParameters);
			}
			// Extract the parameters to our structures
			ImportParameters(cspProvider.ExportParameters(true));
		}

		// Perform the basic RSA transformation to data which must be the same size as the modulus
		private byte[] PublicTransform(byte[] data) {
			if (Modulus_ == null) {
				throw new CryptographicException("Key not initialized");
			}
			if (data.Length != keySizeInBytes_) {
				throw new CryptographicException("Invalid data length for encryption");
			}
			BigInteger bin = new BigInteger(data);
			// A value at or above the modulus cannot survive reduction modulo the modulus, so it
			// is rejected.
			if (bin >= Modulus_) {
				throw new CryptographicException("Invalid input data");
			}
			var bout = bin.modPow(Exponent_, Modulus_);
			// The result may have fewer bytes when its leading bytes are zero; padding restores
			// the fixed length the header checks rely on.
			return PadData(bout.getBytes(), keySizeInBytes_);
		}

		// Perform the basic RSA transformation to data which must be the same size as the modulus
		private byte[] PrivateTransform(byte[] data) {
			if (D_ == null) {
				throw new CryptographicException("Private Key not initialized");
			}
			if (data.Length != keySizeInBytes_) {
				throw new CryptographicException("Invalid data length for decryption");
			}
			BigInteger bin = new BigInteger(data);
			if (bin >= Modulus_) {
				throw new CryptographicException("Invalid input data");
			}
			var bout = bin.modPow(D_, Modulus_);
			return PadData(bout.getBytes(), keySizeInBytes_);
		}

		// Helper to pack and sign an SHA1 hash
		private byte[] SignSHA1Hash(byte[] hash) {
			// Signing with no key set generates a new key pair.
			if (Modulus_ == null) {
				CreateParameters();
			}
			if (hash.Length != SHA1_HASH_LENGTH) {
				throw new CryptographicException("Invalid SHA1 hash length");
			}
			byte[] data = new byte[keySizeInBytes_];
			data[0] = 0;
			data[1] = 1;
			// Example: with a 128-byte key, lastPad = 128 - 20 - 15 - 1 = 92; bytes 2..91 are
			// 0xFF, byte 92 is zero, 93..107 hold the DER prefix and 108..127 the hash.
			int lastPad = keySizeInBytes_ - hash.Length - SHA1_BYTES.Length - 1;
			for (int i = 2; i < lastPad; i++) {
				data[i] = 0xFF;
			}
			data[lastPad] = 0;
			Array.Copy(SHA1_BYTES, 0, data, lastPad + 1, SHA1_BYTES.Length);
			Array.Copy(hash, 0, data, keySizeInBytes_ - hash.Length, hash.Length);
			return PrivateTransform(data);
		}

		// Helper to unpack and verify an SHA1 hash
		private bool VerifySHA1Hash(byte[] hash, byte[] signature) {
			// Wrong lengths return false rather than throwing; a missing key still throws from
			// PublicTransform.
			if (hash.Length != SHA1_HASH_LENGTH) {
				return false;
			}
			if (signature.Length != keySizeInBytes_) {
				return false;
			}
			byte[] data = PublicTransform(signature);
			if (data[0] != 0 || data[1] != 1) {
				return false;
			}
			// Same layout as SignSHA1Hash; every byte between header and hash is checked, so
			// nothing extra can sit in the padding.
			int lastPad = keySizeInBytes_ - hash.Length - SHA1_BYTES.Length - 1;
			for (int i = 2; i < lastPad; i++) {
				if (data[i] != 0xff) {
					return false;
				}
			}
			if (data[lastPad] != 0) {
				return false;
			}
			if (!CompareBytes(data, lastPad + 1, SHA1_BYTES, 0, SHA1_BYTES.Length)) {
				return false;
			}
			if (!CompareBytes(data, keySizeInBytes_ - hash.Length, hash, 0, hash.Length)) {
				return false;
			}
			return true;
		}

		// Private key exponent 
		private BigInteger D_;

		// Public key exponent
		private BigInteger Exponent_;

		// Public key modulus 
		private BigInteger Modulus_;

		// First prime factor of the modulus
		private BigInteger P_;

		// Second prime factor of the modulus
		private BigInteger Q_;

		// D_ mod (P_ - 1)
		private BigInteger DP_;

		// D_ mod (Q_ - 1)
		private BigInteger DQ_;

		// Inverse of Q_ mod P_
		private BigInteger InverseQ_;

		// Key size in bytes
		private readonly int keySizeInBytes_;

	}
}
