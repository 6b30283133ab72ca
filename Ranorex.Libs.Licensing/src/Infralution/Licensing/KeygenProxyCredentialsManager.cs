/*
 * Saves and loads the proxy URL and authentication type as XML in a file beside the license
 * manager file. A username and DPAPI-protected password are added only for the Custom
 * authentication type. Load returns default settings when the file does not exist.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Infralution.Licensing
{
    /// <summary>
    /// Keeps the proxy settings used to reach the subscription license server, in a file beside the
    /// license manager file. The password is protected for the current user.
    /// </summary>
    internal static class KeygenProxyCredentialsManager
    {
        private static string FilePath
        {
            // The folder comes from the manager file path in LicensingSystem.Config, so the two
            // files always sit together.
            get { return Path.Combine(Path.GetDirectoryName(LicensingSystem.Config.GetCreateFilePath_ManagerFile()), "KeygenProxy.xml"); }
        }

        public static ProxySettings Load()
        {
            var path = FilePath;
            // No saved file means default proxy settings rather than an error.
            if (!File.Exists(path))
                return new ProxySettings();

            var root = XElement.Load(path);
            var url = (string)root.Element("URL") ?? string.Empty;
            // Save writes the enum name, so it parses back. A missing or unknown AuthType makes
            // Enum.Parse throw.
            var authType = (ProxySettings.AuthenticationType)Enum.Parse(typeof(ProxySettings.AuthenticationType), (string)root.Element("AuthType"));
            if (authType != ProxySettings.AuthenticationType.Custom)
                return new ProxySettings(url, authType);

            // CurrentUser protection means only the same Windows user can decrypt the password;
            // for anyone else Unprotect throws a CryptographicException.
            var password = Encoding.UTF8.GetString(ProtectedData.Unprotect(
                Convert.FromBase64String((string)root.Element("Password")), null, DataProtectionScope.CurrentUser));
            return new ProxySettings(url, new NetworkCredential((string)root.Element("UserName"), password));
        }

        public static void Save(ProxySettings settings)
        {
            var root = new XElement("KeygenProxy",
                new XElement("URL", settings.URL),
                new XElement("AuthType", settings.AuthType));
            // Load expects both UserName and Password whenever AuthType is Custom.
            if (settings.AuthType == ProxySettings.AuthenticationType.Custom && settings.Credentials != null)
            {
                root.Add(new XElement("UserName", settings.Credentials.UserName),
                    new XElement("Password", Convert.ToBase64String(ProtectedData.Protect(
                        Encoding.UTF8.GetBytes(settings.Credentials.Password), null, DataProtectionScope.CurrentUser))));
            }
            // Replaces any existing file, so settings not written here are lost.
            root.Save(FilePath);
        }

        public static void Delete()
        {
            var path = FilePath;
            // Deleting makes the next Load return default settings.
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}
