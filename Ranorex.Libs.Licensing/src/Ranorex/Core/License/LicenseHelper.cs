/*
 * Gathers the static helpers that read, check and obtain the product's licenses. They parse
 * product info strings into a product character, epoch and feature flags, read the node locked
 * license file, and keep one License Manager configuration, floating or subscription, in a single
 * manager file whose root element tells which kind it is. A floating license is leased and
 * released over TCP, and a subscription license is validated through a shared
 * SubscriptionLicenseManager. Two pieces of static state are shared: the leased floating license,
 * set by AcquireLicense and cleared by ReleaseLicense, and CurrentSubscriptionLicenseManager,
 * replaced by TryAcquireSubscriptionLicense and cleared by ReleaseSubscriptionLicense.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Infralution.Licensing;
using Keygen.Licensing;

namespace Ranorex.Core.License
{
    /// <summary>
    /// Access to the licenses of the product: the node locked license file, the floating license
    /// leased from a License Manager and the subscription license of the subscription license manager.
    /// </summary>
    /// <remarks>
    /// Product info of a license: the product character (upper case: node locked, lower case:
    /// floating; see <see cref="ProductType"/>), the epoch and optionally ':' and the feature flags.
    /// </remarks>
    internal static class LicenseHelper
    {
        /// <summary>
        /// Passed into every message that SendServerRequest encodes; a server answering
        /// InvalidProtocolVersion makes that method throw InvalidProtocolVersionException.
        /// </summary>
        public const int ProtocolVersion = 1;

        public static readonly string ProtocolVersionString = ProtocolVersion.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// DiscoverLicenseManager broadcasts this prefix as the whole UDP query and accepts only
        /// replies that start with the answer prefix below; the rest of such a reply is taken as
        /// the host name.
        /// </summary>
        public const string DetectQueryPrefix = "RxLicenseManagerQuery:";

        public const string DetectAnswerPrefix = "RxLicenseManagerAnswer:";

        /// <summary>
        /// Entitlement codes of the subscription license; HasRequiredLicenseEntitlement treats the
        /// enterprise code as covering every product and the runtime code as covering runtime only.
        /// </summary>
        private const string RuntimeEntitlement = "RANOREX_RUNTIME";
        private const string EnterpriseEntitlement = "RANOREX_ENTERPRISE";
        /// <summary>
        /// Root element names of the one manager file; each reading method returns null when the
        /// root has the other name, so saving one kind of configuration replaces the other.
        /// </summary>
        private const string FloatingManagerElement = "LicenseManager";
        private const string SubscriptionManagerElement = "SubscriptionLicenseManager";

        /// <summary>
        /// The floating license last leased by AcquireLicense, returned by GetFloatingLicense and
        /// cleared by ReleaseLicense only once the server confirms the release.
        /// </summary>
        private static AuthenticatedLicense floatingLicense;

        /// <summary>
        /// The password of the evaluation data. It is hidden in the original product and not part
        /// of this source tree, so no evaluation data can be read.
        /// </summary>
        public static string EvaluationPassword
        {
            get { return null; }
        }

        /// <summary>
        /// The subscription license manager in use (null if none)
        /// </summary>
        public static SubscriptionLicenseManager CurrentSubscriptionLicenseManager { get; set; }

        public static bool HasSubscriptionLicenseExpired
        {
            // False when no subscription license manager is set, so having no subscription never
            // counts as expired.
            get { return CurrentSubscriptionLicenseManager?.LicenseExpired ?? false; }
        }

        public static AuthenticatedLicenseProvider GetLicenseProvider()
        {
            return new AuthenticatedLicenseProvider();
        }

        #region Product info

        public static char ParseProductInfo(this AuthenticatedLicense license, out int epoch, out ProductFeaturesFlags flags)
        {
            // A null license gives null product info, which the overload below turns into '\0',
            // epoch 0 and default flags.
            return ParseProductInfo(license?.ProductInfo, out epoch, out flags);
        }

        public static char ParseProductInfo(string productInfo, out int epoch, out ProductFeaturesFlags flags)
        {
            epoch = 0;
            flags = ProductFeaturesFlags.Default;
            if (string.IsNullOrEmpty(productInfo))
                return '\0';

            // Everything after the first character is split at ':'. Example: "D5:3" gives product
            // 'D', epoch 5 and flags 3; "r7" gives 'r', epoch 7 and default flags. A part that is
            // not an integer leaves epoch at 0, because TryParse sets it to 0 on failure, or
            // leaves flags at Default.
            var parts = productInfo.Substring(1).Split(':');
            int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out epoch);
            if (parts.Length > 1 && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var flagValue))
                flags = (ProductFeaturesFlags)flagValue;
            return productInfo[0];
        }

        /// <summary>
        /// '\0' is not lower case, so empty product info never counts as floating.
        /// </summary>
        public static bool IsFloatingLicense(this char product)
        {
            return char.IsLower(product);
        }

        public static bool IsFloatingLicense(AuthenticatedLicense license)
        {
            return IsFloatingLicense(license.ParseProductInfo(out _, out _));
        }

        public static bool IsFloatingLicense(string productInfo)
        {
            return IsFloatingLicense(ParseProductInfo(productInfo, out _, out _));
        }

        public static bool IsEvaluationLicense(this char product)
        {
            return ProductType.Compare(product, ProductType.Evaluation);
        }

        public static bool IsEvaluationLicense(AuthenticatedLicense license)
        {
            return IsEvaluationLicense(license.ParseProductInfo(out _, out _));
        }

        /// <summary>
        /// Orders the products runtime &lt; professional &lt; enterprise (evaluation counts as enterprise);
        /// a positive result means p1 covers more than p2.
        /// </summary>
        public static int CompareProduct(char p1, char p2)
        {
            // Ranks come from ProductRank and ignore case, so the floating and node locked forms
            // of one product compare equal (difference 0). Any character that is neither in "rdx"
            // nor the evaluation character ranks -1, below all others.
            return ProductRank(p1) - ProductRank(p2);
        }

        public static int CompareFeatures(ProductFeaturesFlags f1, ProductFeaturesFlags f2)
        {
            // Only the bits inside FeaturesMask count, and the masked values are compared as
            // integers, so the result orders flag sets numerically rather than by subset.
            return ((int)(f1 & ProductFeaturesFlags.FeaturesMask)).CompareTo((int)(f2 & ProductFeaturesFlags.FeaturesMask));
        }

        public static bool AreFeaturesSupported(ProductFeaturesFlags available, ProductFeaturesFlags requested)
        {
            // True when every requested bit inside FeaturesMask is also set in available. Example,
            // with both bits inside the mask: requested 0b110 and available 0b010 leave 0b100, so
            // the result is false.
            return (requested & ~available & ProductFeaturesFlags.FeaturesMask) == 0;
        }

        public static string GetProductName(char product, ProductFeaturesFlags flags)
        {
            string name;
            // The switch uses the lower case form, so node locked and floating licenses map to the
            // same base name; the original case then decides the " Floating" suffix. Example: a
            // floating runtime product with the LabView flag gives "Runtime Floating (LabView)".
            switch (char.ToLowerInvariant(product))
            {
                case ProductType.Runtime: name = "Runtime"; break;
                case ProductType.Professional: name = "Professional"; break;
                case ProductType.Enterprise: name = "Enterprise"; break;
                case ProductType.Evaluation: name = "Evaluation"; break;
                default: return LicenseResources.UnknownProductTxt;
            }
            if (IsFloatingLicense(product))
                name += " Floating";
            if ((flags & ProductFeaturesFlags.LabView) != 0)
                name += " (LabView)";
            return name;
        }

        /// <summary>
        /// The date the license (its subscription, or the evaluation) is valid until, kept in its extra info.
        /// </summary>
        public static DateTime SubscriptionValidUntil(AuthenticatedLicense license)
        {
            // ExtraInfo must match yyyy-MM-dd exactly; any other text, including null, gives
            // DateTime.MinValue, a date earlier than any real one.
            return DateTime.TryParseExact(license.ExtraInfo, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                ? date
                : DateTime.MinValue;
        }

        /// <summary>
        /// Days left of the evaluation without license. The evaluation data is kept under
        /// <see cref="EvaluationPassword"/>, which is not available, so no days are left.
        /// </summary>
        public static int GetTrialDaysLeft()
        {
            return 0;
        }

        private static int ProductRank(char product)
        {
            var c = char.ToLowerInvariant(product);
            // Evaluation is checked first and gets rank 2, the same as the third character of
            // "rdx"; any other character not in that string gets -1 from IndexOf.
            return c == ProductType.Evaluation ? 2 : "rdx".IndexOf(c);
        }

        #endregion

        #region Keys

        public static bool IsFloatingAuthenticationKey(string key)
        {
            // False both for keys that do not validate (null license) and for valid keys of node
            // locked products.
            var license = new EncryptedLicenseProvider().ValidateLicenseKey(key);
            return license != null && IsFloatingLicense(license.ProductInfo);
        }

        public static bool IsEvaluationAuthenticationKey(string key)
        {
            var license = new EncryptedLicenseProvider().ValidateLicenseKey(key);
            return license != null && IsEvaluationLicense(ParseProductInfo(license.ProductInfo, out _, out _));
        }

        /// <summary>
        /// The authentication key (upper case, letters, digits and '-') of a license key
        /// </summary>
        public static string GetAuthenticationKey(string licenseKey)
        {
            if (licenseKey == null)
                return null;
            // Letters are upper-cased first so that lower case input is kept; spaces, punctuation
            // other than '-' and non-ASCII letters are dropped. Example: " ab12-cd34 " gives
            // "AB12-CD34".
            return new string(licenseKey.ToUpperInvariant().Where(c => (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || c == '-').ToArray());
        }

        public static string GetMaskedAuthenticationKey(string licenseKey)
        {
            return MaskKey(GetAuthenticationKey(licenseKey));
        }

        /// <summary>
        /// Replaces all but the last group of the key by 'X'
        /// </summary>
        public static string MaskKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentException("The license key is empty.", nameof(key));

            var last = key.LastIndexOf('-');
            // Keeps everything after the last '-', or the last four characters of a key without
            // '-'; every earlier character except '-' becomes 'X'. Example: "AB12-CD34-EF56" gives
            // "XXXX-XXXX-EF56", and "ABCDEFG" (keep 3) gives "XXXDEFG". A key of four or fewer
            // characters without '-' gets keep 0 and is returned unchanged.
            var keep = last >= 0 ? last + 1 : Math.Max(0, key.Length - 4);
            return new string(key.Take(keep).Select(c => c == '-' ? c : 'X').ToArray()) + key.Substring(keep);
        }

        #endregion

        #region Machine

        public static int GetCurrentSessionId()
        {
            return Process.GetCurrentProcess().SessionId;
        }

        public static string GetMachineFingerPrint()
        {
            using (var sha = SHA256.Create())
            {
                // SHA-256 of the provider's computer ID and the Windows domain name joined by
                // '\\', returned as 64 upper case hex digits with the dashes of BitConverter
                // removed; the same machine and domain give the same value, which
                // TryAcquireSubscriptionLicense hands to the subscription manager.
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(GetLicenseProvider().GetComputerID() + "\\" + Environment.UserDomainName));
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }

        public static string GetMachineOSUserName()
        {
            return Environment.UserName;
        }

        public static string GetMachineIPAddress()
        {
            // Takes the first non-loopback IPv4 address in the order DNS returns them; an empty
            // string when there is none.
            var address = Dns.GetHostAddresses(Dns.GetHostName())
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
            return address?.ToString() ?? string.Empty;
        }

        #endregion

        #region Node locked license

        public static AuthenticatedLicense GetLocalLicense()
        {
            return GetLocalLicense(out _);
        }

        /// <summary>
        /// The installed node locked license if it is valid, else null.
        /// </summary>
        public static AuthenticatedLicense GetLocalLicense(out string licenseFile)
        {
            // licenseFile is set before the existence check, so callers get the path even when the
            // result is null.
            licenseFile = LicensingSystem.Config.GetExistingOrCreateFilePath_License();
            if (!File.Exists(licenseFile))
                return null;

            var provider = GetLicenseProvider();
            var license = provider.ReadLicenseFromString(File.ReadAllText(licenseFile));
            // A license that does not validate also gives null, just like a missing file.
            return provider.ValidateLicense(license) == AuthenticatedLicenseStatus.Valid ? license : null;
        }

        #endregion

        #region License manager configuration

        public static LicenseManagerInfo GetLicenseManagerInfo()
        {
            var root = ReadManagerFile();
            // Also null when the file holds a subscription configuration. A missing Port,
            // LicenseType or Features element, or an empty LicenseType, makes the casts or the
            // indexing below throw.
            if (root == null || root.Name != FloatingManagerElement)
                return null;

            return new LicenseManagerInfo
            {
                HostName = (string)root.Element("HostName"),
                Port = (int)root.Element("Port"),
                LicenseType = ((string)root.Element("LicenseType"))[0],
                Features = (ProductFeaturesFlags)(int)root.Element("Features")
            };
        }

        public static void SaveLicenseManagerInfo(LicenseManagerInfo info)
        {
            // Overwrites the whole manager file, so a subscription configuration stored there is
            // replaced; Features is written as its integer value to match the int cast in
            // GetLicenseManagerInfo.
            new XElement(FloatingManagerElement,
                new XElement("HostName", info.HostName),
                new XElement("Port", info.Port),
                new XElement("LicenseType", info.LicenseType),
                new XElement("Features", (int)info.Features)).Save(LicensingSystem.Config.GetCreateFilePath_ManagerFile());
        }

        public static SubscriptionLicenseManagerInfo GetSubscriptionLicenseManagerInfo()
        {
            var root = ReadManagerFile();
            if (root == null || root.Name != SubscriptionManagerElement)
                return null;

            return new SubscriptionLicenseManagerInfo((string)root.Element("SubscriptionKey"), (string)root.Element("KeygenServerUrl"));
        }

        public static void SaveSubscriptionLicenseManagerInfo(SubscriptionLicenseManagerInfo info)
        {
            new XElement(SubscriptionManagerElement,
                new XElement("SubscriptionKey", info.SubscriptionKey),
                new XElement("KeygenServerUrl", info.KeygenServerUrl)).Save(LicensingSystem.Config.GetCreateFilePath_ManagerFile());
        }

        /// <summary>
        /// Removes the license manager configuration (floating or subscription).
        /// </summary>
        public static bool RemoveLicenseManagerInfo()
        {
            // Returns true whether or not a file existed.
            var path = LicensingSystem.Config.TryGetExistingFilePath_ManagerFile();
            if (path.HasValue && File.Exists(path.Value))
                File.Delete(path.Value);
            return true;
        }

        private static XElement ReadManagerFile()
        {
            var path = LicensingSystem.Config.TryGetExistingFilePath_ManagerFile();
            if (!path.HasValue || !File.Exists(path.Value))
                return null;
            return XElement.Load(path.Value);
        }

        #endregion

        #region Floating license

        public static AuthenticatedLicense GetFloatingLicense()
        {
            return floatingLicense;
        }

        /// <summary>
        /// Leases a floating license from the License Manager.
        /// </summary>
        public static AuthenticatedLicense AcquireLicense(LicenseManagerInfo lsi, ProductRequirements requirements, out AcquireLicenseStatus status, out string reply)
        {
            // With AutoLicenseType the product the caller requires is requested, otherwise the
            // type fixed in the configuration. The request is product, '0' for automatic or '1'
            // for fixed, the epoch padded to three digits, then user@computer;session. Example:
            // automatic 'r', epoch 7, user U, computer C, session 2 gives "r0007U@C;2".
            var product = lsi.AutoLicenseType ? requirements.LicenseType : lsi.LicenseType;
            var request = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2:D3}{3}@{4};{5}",
                product, lsi.AutoLicenseType ? '0' : '1', requirements.Epoch,
                Environment.UserName, GetLicenseProvider().GetComputerID(), GetCurrentSessionId());
            try
            {
                // The specific catch must stay before the general one: a protocol mismatch becomes
                // FailedInvalidProtocolVersion, and any other exception, a timeout included,
                // becomes FailedConnection, with the exception message as reply.
                reply = SendServerRequest(lsi, MessageType.LeaseLicense, request, out var responseType);
            }
            catch (InvalidProtocolVersionException ex)
            {
                status = AcquireLicenseStatus.FailedInvalidProtocolVersion;
                reply = ex.Message;
                return null;
            }
            catch (Exception ex)
            {
                status = AcquireLicenseStatus.FailedConnection;
                reply = ex.Message;
                return null;
            }

            var provider = GetLicenseProvider();
            var license = provider.ReadLicenseFromString(reply);
            // The reply is read as license text and accepted only when it is valid and of a
            // floating product, so a node locked license from a server is refused with status
            // Failed; only success replaces the stored floating license.
            if (provider.ValidateLicense(license) != AuthenticatedLicenseStatus.Valid || !IsFloatingLicense(license))
            {
                status = AcquireLicenseStatus.Failed;
                return null;
            }

            status = AcquireLicenseStatus.Success;
            floatingLicense = license;
            return license;
        }

        /// <summary>
        /// Gives the leased floating license back to the License Manager.
        /// </summary>
        public static void ReleaseLicense()
        {
            var license = floatingLicense;
            // The configuration is read from file again, so nothing is sent when it was removed or
            // replaced by a subscription configuration.
            var lsi = GetLicenseManagerInfo();
            if (license == null || lsi == null)
                return;

            SendServerRequest(lsi, MessageType.ReleaseLicense, license.SerialNo.ToString(CultureInfo.InvariantCulture), out var responseType);
            // The stored license is cleared only on a ReleaseOk answer; any other answer keeps it
            // for a later call. Connection errors are not caught here and reach the caller.
            if (responseType == MessageType.ReleaseOk)
                floatingLicense = null;
        }

        /// <summary>
        /// The time in milliseconds without user input after which the License Manager wants its license back.
        /// </summary>
        public static int GetInactivityTimeoutFromServer()
        {
            var lsi = GetLicenseManagerInfo() ?? throw new InvalidOperationException(LicenseResources.NoLicenseServerConfigured);
            // The answer must be plain integer text, otherwise int.Parse throws FormatException.
            return int.Parse(SendServerRequest(lsi, MessageType.ClientTimeoutValueRequest, string.Empty, out _), CultureInfo.InvariantCulture);
        }

        public static string GetFailedFloatingStatusMessage(LicenseManagerInfo lsi, AcquireLicenseStatus status, string reply, char product)
        {
            // Statuses not listed, plain Failed included, show the server's reply, or a no-reason
            // text when that reply is empty.
            var host = AddressMapping.FormattedHostWithPort(lsi.HostName, lsi.Port);
            switch (status)
            {
                case AcquireLicenseStatus.FailedConnection:
                    return string.Format(LicenseResources.LeasingLicenseFailedErrorMsg, host, reply);
                case AcquireLicenseStatus.FailedOutOfLicenses:
                    return string.Format(LicenseResources.NoSuitableLicenseErrorMsg, host, GetProductName(product, ProductFeaturesFlags.Default));
                case AcquireLicenseStatus.FailedNotAllowed:
                    return string.Format(LicenseResources.RefuseToLeaseLicenseErrorMsg, host);
                case AcquireLicenseStatus.FailedInvalidProtocolVersion:
                    return string.Format(InvalidProtocolVersionException.OutdatedServerMessage, host);
                case AcquireLicenseStatus.FailedLicenseTypeMismatch:
                    return string.Format(LicenseResources.LicenseManagerNotContractedErrorMsg, host);
                default:
                    return string.IsNullOrEmpty(reply) ? LicenseResources.NoReasonSpecifiedErrorMsg : reply;
            }
        }

        /// <summary>
        /// Sends one message to the License Manager and returns the text of its answer.
        /// </summary>
        public static string SendServerRequest(LicenseManagerInfo lsi, MessageType type, string text, out MessageType responseType)
        {
            var request = EncodeMessage(ProtocolVersion, type, text);
            using (var client = new TcpClient())
            {
                // The connection attempt is bounded by the session's default timeout; when it
                // expires, a TimeoutException is thrown, which AcquireLicense reports as
                // FailedConnection.
                if (!client.ConnectAsync(lsi.HostName, lsi.Port).Wait(LicenseMessageSession.DefaultTimeout))
                    throw new TimeoutException("The License Manager '" + lsi.HostName + "' does not answer.");

                // One request and one answer per connection; the TcpClient is disposed, closing
                // the connection, when the method returns.
                var session = new LicenseMessageSession(client.GetStream());
                session.SendMessage(request);
                var answer = DecodeMessage(session.ReceiveMessage(), out responseType, out _);
                // Checked after decoding, so an outdated server is reported by its own exception
                // type rather than by its reply text.
                if (responseType == MessageType.InvalidProtocolVersion)
                    throw new InvalidProtocolVersionException(lsi.HostName);
                return answer;
            }
        }

        /// <summary>
        /// Frames and encrypts a License Manager message. The message key of the protocol is
        /// hidden in the original product and not part of this source tree.
        /// </summary>
        public static byte[] EncodeMessage(int protocolVersion, MessageType type, string text)
        {
            throw new NotSupportedException("The License Manager message key is not available.");
        }

        /// <summary>
        /// Decrypts a License Manager message. See <see cref="EncodeMessage"/>.
        /// </summary>
        public static string DecodeMessage(byte[] message, out MessageType type, out int protocolVersion)
        {
            throw new NotSupportedException("The License Manager message key is not available.");
        }

        /// <summary>
        /// Asks the License Managers in the network (UDP broadcast) for their host names.
        /// </summary>
        public static IList<string> DiscoverLicenseManager(int port)
        {
            var result = new List<string>();
            using (var udp = new UdpClient())
            {
                // The query goes to the limited broadcast address on the given port; answers are
                // collected for at most two seconds, and each Receive waits at most one second.
                udp.EnableBroadcast = true;
                udp.Client.ReceiveTimeout = 1000;
                var query = Encoding.UTF8.GetBytes(DetectQueryPrefix);
                udp.Send(query, query.Length, new IPEndPoint(IPAddress.Broadcast, port));

                var until = DateTime.UtcNow.AddSeconds(2);
                while (DateTime.UtcNow < until)
                {
                    try
                    {
                        IPEndPoint remote = null;
                        var answer = Encoding.UTF8.GetString(udp.Receive(ref remote));
                        // Replies without the answer prefix are ignored, and host names are
                        // deduplicated, so a server answering twice appears once. A receive
                        // timeout raises SocketException and ends the loop early, so the list
                        // holds what arrived until then, possibly nothing.
                        if (answer.StartsWith(DetectAnswerPrefix) && !result.Contains(answer.Substring(DetectAnswerPrefix.Length)))
                            result.Add(answer.Substring(DetectAnswerPrefix.Length));
                    }
                    catch (SocketException)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        #endregion

        #region Subscription license

        public static KeyGenLicense GetSubscriptionLicense()
        {
            var manager = CurrentSubscriptionLicenseManager;
            // An expired license counts as none, so this never returns an expired subscription
            // license; HasSubscriptionLicenseExpired tells the two cases apart.
            return manager == null || manager.LicenseExpired ? null : manager.CurrentLicense;
        }

        public static DateTime GetSubscriptionLicenseServerDateTime()
        {
            // DateTime.MinValue when no manager is set.
            return CurrentSubscriptionLicenseManager?.CurrentKeygenTime ?? DateTime.MinValue;
        }

        /// <summary>
        /// True if a subscription license server of the customer is configured instead of the online one.
        /// </summary>
        public static bool IsCustomSubscriptionLicenseManagerUsed()
        {
            // Null info, whether there is no file or a floating configuration, and a blank server
            // URL both mean the online manager.
            return !string.IsNullOrWhiteSpace(GetSubscriptionLicenseManagerInfo()?.KeygenServerUrl);
        }

        /// <summary>
        /// Validates the subscription license of the configured subscription license manager and
        /// activates this machine. Returns null and sets the error on failure.
        /// </summary>
        public static KeyGenLicense TryAcquireSubscriptionLicense(SubscriptionLicenseManagerInfo lsi, ref string errorMessage)
        {
            try
            {
                var manager = CurrentSubscriptionLicenseManager;
                // The existing manager is reused only when its current license key and validation
                // URL match lsi; otherwise it is disposed and a new one is built with this
                // machine's fingerprint, user name and IP address.
                if (manager == null || manager.CurrentLicense?.Attributes.Key != lsi.SubscriptionKey || manager.ValidationUrl != lsi.KeygenServerUrl)
                {
                    manager?.Dispose();
                    CurrentSubscriptionLicenseManager = new SubscriptionLicenseManager(lsi.KeygenServerUrl, lsi.SubscriptionKey,
                        GetMachineFingerPrint(), GetMachineOSUserName(), GetMachineIPAddress());
                }

                // Blocks until the asynchronous validation finishes; GetResult rethrows its
                // exception unwrapped, so it lands in the catch below.
                CurrentSubscriptionLicenseManager.Validate().GetAwaiter().GetResult();
                if (CurrentSubscriptionLicenseManager.LicenseExpired)
                {
                    errorMessage = LicenseResources.SubscriptionLicenseExpired;
                    return null;
                }
                return CurrentSubscriptionLicenseManager.CurrentLicense;
            }
            catch (Exception ex)
            {
                // On any failure the shared manager is cleared, so the next call builds a new one
                // and HasSubscriptionLicenseExpired reads false.
                CurrentSubscriptionLicenseManager = null;
                errorMessage = string.Format(LicenseResources.SubscriptionLicenseFailedToAcquire, ex.Message);
                return null;
            }
        }

        public static List<Entitlement> TryGetLicenseEntitlements(KeyGenLicense license, out string errorMessage)
        {
            // Stays empty on success; a null list together with a message means failure.
            errorMessage = string.Empty;
            var manager = CurrentSubscriptionLicenseManager;
            try
            {
                if (manager == null || license == null)
                    throw new InvalidOperationException(LicenseResources.SubscriptionLicenseUnknownAuthenticationError);
                return manager.GetLicenseEntitlements(license).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(LicenseResources.SubscriptionLicenseFailedToGetEntitlementsErrorMsg, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// True if the entitlements cover the product: enterprise covers all, runtime covers runtime.
        /// </summary>
        public static bool HasRequiredLicenseEntitlement(char product, string[] entitlementCodes)
        {
            // Enterprise covers every product; the runtime code alone covers only products that
            // CompareProduct ranks at or below runtime, such as the floating or node locked
            // runtime product.
            if (entitlementCodes.Contains(EnterpriseEntitlement))
                return true;
            return entitlementCodes.Contains(RuntimeEntitlement) && CompareProduct(ProductType.Runtime, product) >= 0;
        }

        /// <summary>
        /// True if the subscription license is checked out to a license server of the customer
        /// (license metadata "checkedOut") but used here through the online subscription license manager.
        /// </summary>
        public static bool IsSubscriptionLicenseCheckedOutAndUsedWithOnlineLicenseManager()
        {
            var metadata = GetSubscriptionLicense()?.Attributes?.Metadata;
            // The metadata value is compared as text, so a boolean true (ToString gives "True")
            // and the string "true" both match; a missing key, a null value or any other text
            // gives false.
            return metadata != null && metadata.TryGetValue("checkedOut", out var checkedOut)
                && string.Equals(checkedOut?.ToString(), "true", StringComparison.OrdinalIgnoreCase)
                && !IsCustomSubscriptionLicenseManagerUsed();
        }

        /// <summary>
        /// Deactivates this machine at the subscription license manager.
        /// </summary>
        public static void ReleaseSubscriptionLicense()
        {
            var manager = CurrentSubscriptionLicenseManager;
            // The shared reference is cleared before disposing, so code reading
            // CurrentSubscriptionLicenseManager no longer gets the manager being disposed.
            CurrentSubscriptionLicenseManager = null;
            manager?.Dispose();
        }

        #endregion
    }
}
