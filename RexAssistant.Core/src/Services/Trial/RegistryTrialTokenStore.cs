/*
 * Persists one trial token and its expiry in the current user's registry hive. Save encrypts the
 * token with Windows DPAPI and writes it as a binary value, next to a round-trip ISO-8601 expiry
 * string. Load reads both values back and decrypts the token, and Clear deletes both values. Load
 * returns null instead of throwing when a piece is missing or unparsable, when decryption fails,
 * and on access or I/O errors, so the caller simply activates again. CachedTrialToken carries the
 * two values as one immutable result.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using NLog;

namespace RexAssistant.Core.Services.Trial
{
    /// <summary>
    /// A token and its expiry, persisted together and always read together.
    /// </summary>
    public sealed class CachedTrialToken
    {
        public CachedTrialToken(string token, DateTimeOffset expiresAt)
        {
            Token = token;
            ExpiresAt = expiresAt;
        }

        public string Token { get; }

        public DateTimeOffset ExpiresAt { get; }
    }

    /// <summary>
    /// Two values under HKCU\SOFTWARE\Ranorex\RexAssistant: TrialToken DPAPI-protected
    /// (CurrentUser scope, fixed entropy — a different Windows user's profile cannot decrypt it),
    /// TrialTokenExpiresAt a round-trip ISO-8601 string.
    /// </summary>
    public sealed class RegistryTrialTokenStore : ITrialTokenStore
    {
        private const string DefaultKeyPath = @"SOFTWARE\Ranorex\RexAssistant";
        private const string TokenValueName = "TrialToken";
        private const string ExpiresAtValueName = "TrialTokenExpiresAt";

        /// <summary>
        /// Protect and Unprotect both receive this extra entropy. Any change to it makes every
        /// previously saved token fail decryption, which Load reports as null.
        /// </summary>
        private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("RexAssistant.TrialToken.v1");

        private static readonly NLog.ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly string _keyPath;

        public RegistryTrialTokenStore() : this(DefaultKeyPath)
        {
        }

        public RegistryTrialTokenStore(string keyPath)
        {
            // A null path is rejected here, so the registry calls below never receive one.
            _keyPath = keyPath ?? throw new ArgumentNullException(nameof(keyPath));
        }

        public CachedTrialToken Load()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(_keyPath, writable: false))
                {
                    // key is null when the subkey does not exist. The null-conditional call then
                    // yields null and the method returns no token.
                    var encryptedBytes = key?.GetValue(TokenValueName) as byte[];
                    if (encryptedBytes == null)
                    {
                        return null;
                    }

                    var expiresAtString = key.GetValue(ExpiresAtValueName) as string;
                    // A token without a parsable expiry is treated as absent. RoundtripKind
                    // restores the offset that Save wrote with the "o" format.
                    if (expiresAtString == null ||
                        !DateTimeOffset.TryParse(expiresAtString, CultureInfo.InvariantCulture,
                            DateTimeStyles.RoundtripKind, out var expiresAt))
                    {
                        return null;
                    }

                    // Decryption succeeds only for the Windows user who saved the value. For any
                    // other profile, Unprotect throws CryptographicException, which is handled
                    // below.
                    var token = Encoding.UTF8.GetString(ProtectedData.Unprotect(
                        encryptedBytes, Entropy, DataProtectionScope.CurrentUser));
                    // An empty decrypted string also counts as no token.
                    return string.IsNullOrEmpty(token) ? null : new CachedTrialToken(token, expiresAt);
                }
            }
            catch (CryptographicException ex)
            {
                // Undecryptable data ends as null. The next successful activation then overwrites
                // it through Save.
                Logger.Warn(ex, "Cached trial token could not be decrypted; it will be replaced");
                return null;
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException
                                       || ex is System.Security.SecurityException
                                       || ex is System.IO.IOException)
            {
                // Access and I/O failures are logged and reported as no cached token. Exception
                // types not listed in the filter propagate to the caller.
                Logger.Warn(ex, "Cached trial token could not be read");
                return null;
            }
        }

        public void Save(string token, DateTimeOffset expiresAt)
        {
            // Save catches nothing. A null token, or a failed registry write, throws to the
            // caller.
            var encryptedBytes = ProtectedData.Protect(
                Encoding.UTF8.GetBytes(token), Entropy, DataProtectionScope.CurrentUser);

            // CreateSubKey opens the key or creates it, so the first save also works on a fresh
            // profile.
            using (var key = Registry.CurrentUser.CreateSubKey(_keyPath))
            {
                key.SetValue(TokenValueName, encryptedBytes, RegistryValueKind.Binary);
                // The "o" format writes a round-trip string that Load parses back with
                // RoundtripKind.
                key.SetValue(ExpiresAtValueName, expiresAt.ToString("o", CultureInfo.InvariantCulture), RegistryValueKind.String);
            }
        }

        public void Clear()
        {
            // If the key does not exist there is nothing to clear, and missing values are ignored,
            // so Clear can be called any number of times.
            using (var key = Registry.CurrentUser.OpenSubKey(_keyPath, writable: true))
            {
                key?.DeleteValue(TokenValueName, throwOnMissingValue: false);
                key?.DeleteValue(ExpiresAtValueName, throwOnMissingValue: false);
            }
        }
    }
}
