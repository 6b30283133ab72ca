/*
 * Shared helpers for the iOS tooling: fixed-size integer and byte-order conversions, collecting
 * Mach-O load commands across headers, SHA-1/SHA-256 hashing, and checking a developer certificate
 * against a provisioning profile. It also holds path helpers, per-user data protection of strings,
 * CPU type mapping, and memory streams whose buffer stays exposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Ranorex.Core;
using Ranorex.Libs;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using NLog;
using System.Security.Permissions;
using System.Security;
using Ranorex.Common;
using Ranorex.Common.Validation;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    using DateTime = System.DateTime;

    internal static class IosUtil
    {
        #region Logger
        static readonly Logger logger = LogManager.GetCurrentClassLogger();
        #endregion
        
        internal const int SizeOfInt32 = 4;

        #region Internal Static Methods
        internal static uint GetUInt32(byte[] bytes)
        {
            // Reads big endian, the byte order of the code signing blobs that this overload reads.
            return IosUtil.GetUInt32(bytes, false);
        }

        /// <summary>
        /// When the requested byte order matches the machine's, BitConverter reads the array
        /// directly. Otherwise the caller's array is reversed in place first. Example: big-endian
        /// {0,0,0,1} on a little-endian machine returns 1, and afterwards the caller's array holds
        /// {1,0,0,0}.
        /// </summary>
        internal static uint GetUInt32(byte[] bytes, bool littleEndian)
        {
            if (bytes == null){
                throw new ArgumentNullException(nameof(bytes));
            }
            if (bytes.Length != 4){
                throw new ArgumentException("wrong bytes size. expected: 4. was: " + bytes.Length);
            }
            if (littleEndian == BitConverter.IsLittleEndian){
                return BitConverter.ToUInt32(bytes, 0);
            }

            Array.Reverse(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }

        internal static ushort GetUInt16(byte[] bytes)
        {
            return IosUtil.GetUInt16(bytes, false);
        }

        /// <summary>
        /// Same scheme for exactly 2 bytes. Example: big-endian {0x01,0x02} returns 258, again
        /// reversing the caller's array when the orders differ.
        /// </summary>
        internal static ushort GetUInt16(byte[] bytes, bool littleEndian)
        {
            if (bytes == null){
                throw new ArgumentNullException(nameof(bytes));
            }
            if (bytes.Length != 2){
                throw new ArgumentException("wrong bytes size. expected: 2. was: " + bytes.Length);
            }
            if (littleEndian == BitConverter.IsLittleEndian){
                return BitConverter.ToUInt16(bytes, 0);
            }

            Array.Reverse(bytes);
            return BitConverter.ToUInt16(bytes, 0);
        }

		internal static ulong GetUInt64(byte[] bytes)
		{
			return IosUtil.GetUInt64(bytes, false);
		}

		/// <summary>
		/// Same scheme for exactly 8 bytes. Any other length throws ArgumentException.
		/// </summary>
		internal static ulong GetUInt64(byte[] bytes, bool littleEndian)
		{
			if (bytes == null)
			{
				throw new ArgumentNullException(nameof(bytes));
			}

			if (bytes.Length != 8)
			{
				throw new ArgumentException("wrong bytes size. expected: 8. was: " + bytes.Length);
			}
			if (littleEndian == BitConverter.IsLittleEndian)
			{
				return BitConverter.ToUInt64(bytes, 0);
			}

			Array.Reverse(bytes);
			return BitConverter.ToUInt64(bytes, 0);
		}

		/// <summary>
		/// Returns the very array it was given, reversed in place when the orders differ. There is
		/// no length check.
		/// </summary>
		internal static byte[] GetBytes(byte[] bytes, bool littleEndian)
        {
            if (bytes == null){
                throw new ArgumentNullException(nameof(bytes));
            }
            if (littleEndian == BitConverter.IsLittleEndian){
                return bytes;
            }

            Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>
        /// Example: value 1 with littleEndian false gives {0,0,0,1}, and with true gives {1,0,0,0}.
        /// </summary>
        internal static byte[] GetBytesFromUInt(uint value, bool littleEndian)
        {
            var v = BitConverter.GetBytes(value);
            if (littleEndian == BitConverter.IsLittleEndian){
                return v;
            }

            Array.Reverse(v);
            return v;
        }

		/// <summary>
		/// Same conversion for an 8-byte signed value.
		/// </summary>
		internal static byte[] GetBytesFromLong(long value, bool littleEndian)
		{
			var v = BitConverter.GetBytes(value);
			if (littleEndian == BitConverter.IsLittleEndian)
			{
				return v;
			}
			Array.Reverse(v);
			return v;
		}

		/// <summary>
		/// Same conversion for an 8-byte unsigned value.
		/// </summary>
		internal static byte[] GetBytesFromULong(ulong value, bool littleEndian)
		{
			var v = BitConverter.GetBytes(value);
			if (littleEndian == BitConverter.IsLittleEndian)
			{
				return v;
			}
			Array.Reverse(v);
			return v;
		}

		/// <summary>
		/// Same conversion for a 2-byte value.
		/// </summary>
		internal static byte[] GetBytesFromShort(short value, bool littleEndian)
        {
            var v = BitConverter.GetBytes(value);
            if (littleEndian == BitConverter.IsLittleEndian){
                return v;
            }

            Array.Reverse(v);
            return v;
        }

        /// <summary>
        /// Zero-filled array of the requested length. A negative count makes the array allocation
        /// throw.
        /// </summary>
        internal static byte[] GetZeros(int nbOfZeros){
            return new byte[nbOfZeros];
        }

        /// <summary>
        /// Concatenates the matching commands of each header in header order into one list.
        /// </summary>
        internal static IList<T> GetCommands<T>(MachOReaderWriter machO) where T : LoadCommand
        {
            var commandList = new List<T>();
            foreach (var header in machO.GetHeaders()) {
                commandList.AddRange(header.GetCommands<T>());
            }
            return commandList;
        }


        internal static readonly string ContentTypeOid = "1.2.840.113549.1.9.3"; //OID_RSA_contentType
        internal static readonly string MessageDigestOid = "1.2.840.113549.1.9.4"; //OID_RSA_messageDigest
        internal static readonly string SigningTimeOid = "1.2.840.113549.1.9.5"; //OID_RSA_signingTime
        internal static readonly string ContentInfoDataOid = "1.2.840.113549.1.7.1"; //OID_ATTR_ContentInfoData

        /// <summary>
        /// Each call creates and disposes its own hasher, so calls share no state.
        /// </summary>
        internal static byte[] GetSHA1Digest(byte[] bytes)
        {
            using(var sha1 = new SHA1Managed())
            {
                return sha1.ComputeHash(bytes);
            }
        }

        /// <summary>
        /// Hashes only bytes[offset .. offset+count).
        /// </summary>
        internal static byte[] GetSHA1Digest(byte[] bytes, int offset, int count)
        {
            using(var sha1 = new SHA1Managed())
            {
                return sha1.ComputeHash(bytes, offset, count);
            }
        }
        internal static byte[] GetSHA256Digest(byte[] bytes)
        {
            using(var sha256 = new SHA256Managed())
            {
                return sha256.ComputeHash(bytes);
            }
        }

        internal static byte[] GetSHA256Digest(byte[] bytes, int offset, int count)
        {
            using(var sha256 = new SHA256Managed())
            {
                return sha256.ComputeHash(bytes, offset, count);
            }
        }

        /// <summary>
        /// Checks three things and returns the message for the first one that fails: the
        /// certificate is listed in the profile, then the certificate has not expired, then the
        /// profile has not expired. It returns an empty string when all pass, and also when
        /// anything throws (for example a wrong password or unreadable file); in that case the
        /// exception is only logged.
        /// </summary>
        internal static string GetCertificateAndMobileProvisionWarningText(
            string certificateFileName, SecureString password, string provisionFileName)
        {
            var mobileProvisionInvalidString = "The .mobileprovision file seems to be invalid:\n\n";
            var p12InvalidString = "The .p12 file seems to be invalid:\n\n";
            var appleDevCenterString = "via 'Member Center' on http://developer.apple.com or inside xcode.";
            var systemTimeIgnoreString = "\n\nIf your system time is not set correctly just ignore this warning.";

            try
            {
                var cert = GetX509Certificate(certificateFileName, password);
                // Export with X509ContentType.Cert gives the DER bytes. The profile's certificates
                // are compared against their base64 form.
                var certPem = ExportToPEM(cert);
                var certificateBase64 = Convert.ToBase64String(certPem);

                var pList = ProvisionPList.Create(provisionFileName);
                if (pList.Certificates.Any(c => Convert.ToBase64String(c) == certificateBase64) == false)
                {
                    return mobileProvisionInvalidString + "Does not match the developer certificate or file content is corrupt.\n\n" +
                           "Consider that the used '*.mobileprovision' file is bound to the developer certificate (p12).\n" +
                           "Add the developer certificate to the provision profile " + appleDevCenterString;
                }

                // Expiry is compared with local time, so a wrong system clock changes the outcome,
                // as the warning text itself notes.
                var nowDateTime   = DateTime.Now;
                var certExpiration = GetExpirationDateFrom(cert);
                // A certificate whose expiry string could not be parsed skips this check.
                if (certExpiration.HasValue && certExpiration.Value < nowDateTime)
                {
                    return p12InvalidString + $"ExpirationDate = '{certExpiration}'\n\n" +
                           "Create a new valid developer certificate file " + appleDevCenterString + systemTimeIgnoreString;
                }

                if (pList.ExpirationDateTime.HasValue) {
                    if (pList.ExpirationDateTime.Value < nowDateTime)
                    {
                        return mobileProvisionInvalidString + $"ExpirationDate = '{pList.ExpirationDateTime}'\n\n" +
                               "Create a new valid mobileprovision file " + appleDevCenterString + systemTimeIgnoreString;
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.Warn(() => ex.ToString());
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns absolutePath relative to absolutePath2, with %-escapes undone. Example:
        /// "C:/a/b/c.txt" against "C:/a/" gives "b/c.txt". Against "C:/a" (no trailing slash), the
        /// last segment is treated as a file and the result is "a/b/c.txt".
        /// </summary>
        internal static string GetRelativePath(string absolutePath, string absolutePath2){
            var path1uri = new Uri(absolutePath);
            var path2uri = new Uri(absolutePath2);
            return Uri.UnescapeDataString(path2uri.MakeRelativeUri(path1uri).ToString());
        }

        /// <summary>
        /// Takes the last segment of the base path, finds its last occurrence in relativePath, and
        /// returns what follows it and one separator. Example: base "/x/Payload" and
        /// "/x/Payload/App.app/Info.plist" give index 3+7+1=11 and the result "App.app/Info.plist".
        /// An empty base path makes Last() throw.
        /// </summary>
        internal static string GetRelativePath1(string absoluteBasePath, string relativePath){
            var absoluteParts = absoluteBasePath.Split(new[] {'\\','/'}, StringSplitOptions.RemoveEmptyEntries);
            var absoluteLastPart = absoluteParts.Last();

            var index = relativePath.LastIndexOf(absoluteLastPart) + absoluteLastPart.Length + 1;
            return relativePath.Substring(index, relativePath.Length - index);
        }

        /// <summary>
        /// Malformed input yields false with a logged warning instead of a UriFormatException.
        /// </summary>
        internal static bool IsBaseOf(string basePath, string path)
        {
            basePath.CheckNotNull(nameof(basePath));
            path.CheckNotNull(nameof(path));

            try
            {
                var basePathUri = new Uri(basePath, UriKind.RelativeOrAbsolute);
                var pathUri = new Uri(path, UriKind.RelativeOrAbsolute);
                return basePathUri.IsBaseOf(pathUri);
            }
            catch (UriFormatException ex)
            {
                IosUtil.logger.Warn("IsBaseOf throws exception. " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The same entropy must be passed to both Protect and Unprotect, or unprotecting fails.
        /// </summary>
        private static readonly byte[] additionalEntropy = new byte[] {0, 0, 0, 0, 0};

        /// <summary>
        /// Encrypts with the platform's per-user data protection. On a CryptographicException it
        /// returns an empty array.
        /// </summary>
        internal static byte[] GetProtectedData(string plainText)
        {
            try
            {
                return ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), additionalEntropy, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException ex){
                IosUtil.logger.Warn("Data not encrypted. An error occurred. " + ex.Message);
                return new byte[0];
            }
        }

        /// <summary>
        /// Reverses GetProtectedData. Data that cannot be decrypted, for example because it was
        /// protected under another user account, yields an empty string.
        /// </summary>
        internal static string GetUnprotectedData(byte[] data)
        {
            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(data, additionalEntropy, DataProtectionScope.CurrentUser));
            }
            catch (CryptographicException ex){
                IosUtil.logger.Warn("Data not decrypted. An error occurred. " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Copies the characters one by one into a new SecureString, which is left writable.
        /// </summary>
        internal static SecureString GetSecureString(string data)
        {
            var secureString = new SecureString();
            foreach(var c in data){
                secureString.AppendChar(c);
            }
            return secureString;
        }

        /// <summary>
        /// Success of loading the certificate is the whole test. Any exception gives false, so a
        /// missing file also reports false.
        /// </summary>
        internal static bool IsCorrectPassword(string p12Path, SecureString pwd)
        {
            try{
                new X509Certificate2(p12Path, pwd);
                return true;
            }
            catch{
                return false;
            }
        }
        #endregion

        #region Private Static Methods
        private static X509Certificate2 GetX509Certificate(string certificateFileName, SecureString password)
        {
            return new X509Certificate2(certificateFileName, password);
        }
        
        private static byte[] ExportToPEM(X509Certificate2 x509cert)
        {
            return x509cert.Export(X509ContentType.Cert);
        }

        /// <summary>
        /// Parses the certificate's expiry string back to a DateTime. Unparseable text gives null,
        /// which makes callers skip the expiry check.
        /// </summary>
        private static DateTime? GetExpirationDateFrom(X509Certificate2 cert)
        {
            DateTime expirationDateString;
            var succeeded = DateTime.TryParse(cert.GetExpirationDateString(), out expirationDateString);
            return succeeded ? expirationDateString as DateTime? : null;
        }

        /// <summary>
        /// Only armv7, armv7s and arm64 are recognised. Every other architecture, including other
        /// ARM subtypes, maps to UnknownOldest.
        /// </summary>
        internal static IosCpuType GetIosCpuTypeFromApp(MachOReaderWriter.Architecture arch)
        {
            if (arch.CpuType == MachODefines.CpuType.CPU_TYPE_ARM && 
                arch.CpuSubType == MachODefines.CpuSubtypeArm.CSARM_V7){
                return IosCpuType.Armv7;
            }
            if (arch.CpuType == MachODefines.CpuType.CPU_TYPE_ARM && 
                arch.CpuSubType == MachODefines.CpuSubtypeArm.CSARM_V7S){
                return IosCpuType.Armv7s;
            }
            if (arch.CpuType == MachODefines.CpuType.CPU_TYPE_ARM_64){
                return IosCpuType.Arm64;
            }
            return IosCpuType.UnknownOldest;
        }
        
        /// <summary>
        /// Matches the device string case-insensitively, so "ARMV7K" also maps to Armv7.
        /// Unrecognised strings map to UnknownNewest, unlike the app-side mapping.
        /// </summary>
        internal static IosCpuType GetIosCpuTypeFromDevice(string arch)
        {
            if (arch.ToLowerInvariant().Equals("armv7") || 
                arch.ToLowerInvariant().Equals("armv7f") || 
                arch.ToLowerInvariant().Equals("armv7k")){
                return IosCpuType.Armv7;
            }
            if (arch.ToLowerInvariant().Equals("armv7s")){
                return IosCpuType.Armv7s;
            }
            if (arch.ToLowerInvariant().Equals("arm64") || arch.ToLowerInvariant().Equals("arm64e")){
                return IosCpuType.Arm64;
            }
            return IosCpuType.UnknownNewest;
        }
        #endregion

        #region Ranorex.FileSystem related methods
        /// throws: UnauthorizedAccessException, ArgumentException
        internal static void CopyAndRemoveReadOnly(string source, string target)
        {
            // The target is removed first, then copied over. File.Copy can carry over the source's
            // read-only attribute, which the last step clears.
            FileSystem.DeleteFileIfExists(target);
            File.Copy(source, target, true);
            FileSystem.TryRemoveReadOnlyAttribute(target);
        }
        #endregion

        /// <summary>
        /// Wraps the array without copying. The stream is read-only but publicly visible, so
        /// GetBuffer works on it.
        /// </summary>
        internal static MemoryStream CreateReadonlyExposableMemoryStream(byte[] data)
        {
            return new MemoryStream(data, 0, data.Length, false, true);
        }

        /// <summary>
        /// The buffer is fixed at bufferSize. Writing past it throws, because a MemoryStream built
        /// over a given array cannot grow.
        /// </summary>
        internal static MemoryStream CreateWritableExposableMemoryStream(long bufferSize)
        {
            var buffer = new byte[bufferSize];
            return new MemoryStream(buffer, 0, buffer.Length, true, true);
        }
    }    
}
