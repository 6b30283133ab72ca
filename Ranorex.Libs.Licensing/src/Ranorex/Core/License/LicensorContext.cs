/*
 * Creates and owns a Licensor client whose HTTPS connections are accepted or rejected by
 * ValidateCertificate. Its URL comes from the LicensorUrl application setting or the built-in
 * default. Callers use Service until Dispose, after which Service returns null.
 */
using System;
using Infralution.Licensing.Licensor;
using System.Configuration;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Ranorex.Core.License
{
    internal class LicensorContext : IDisposable
    {
        /// <summary>
        /// These hold Base64 text that ValidateCertificate decodes as ASCII on every call to get
        /// the host names and thumbprint it compares against.
        /// </summary>
        private const string legacyLicenceDomain = "";
        private const string currentLicenceDomain = "";
        private const string legacyCertificateThumbprint = "";
        private const string DefaultLicensorUrl = "https://license.vendor.example/Licensor.asmx";

        private Licensor lor;

        public LicensorContext()
        {
            var messageHandler = new HttpClientHandler();
            // The callback replaces the default certificate check, so its result alone decides
            // whether each HTTPS connection is accepted.
            messageHandler.ServerCertificateCustomValidationCallback += ValidateCertificate;
            var httpClient = new HttpClient(messageHandler);
            lor = new Licensor(httpClient) { Url = GetLicensorUrl() };
        }

        public Licensor Service
        {
            get { return lor; }
        }

        public void Dispose()
        {
            if (lor != null)
                lor.Dispose();
            // Clearing the field makes a second Dispose do nothing and makes Service return null.
            lor = null;
        }

        private static bool ValidateCertificate(System.Net.Http.HttpRequestMessage request, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Certificates are accepted only for the two configured hosts; a request without a
            // URI, or for any other host, returns false.
            if (request?.RequestUri != null)
            {
                var validateLegacyCert = request.RequestUri.Host == Encoding.ASCII.GetString(Convert.FromBase64String(legacyLicenceDomain));
                var valitateCurrentCert = request.RequestUri.Host == Encoding.ASCII.GetString(Convert.FromBase64String(currentLicenceDomain));

                if (validateLegacyCert)
                {
                    var legacyDomainCertificateThumbprint = Encoding.ASCII.GetString(Convert.FromBase64String(legacyCertificateThumbprint));
                    foreach (var certificateInChain in chain.ChainElements)
                    {
                        // For the legacy host, a matching thumbprint anywhere in the chain is
                        // accepted even if sslPolicyErrors reports problems; without a match, the
                        // current-host check below still applies.
                        if (certificateInChain.Certificate.Thumbprint == legacyDomainCertificateThumbprint)
                        {
                            return true;
                        }
                    }

                }
                if (valitateCurrentCert)
                {
                    return sslPolicyErrors == SslPolicyErrors.None;
                }
            }
            return false;
        }

        private static string GetLicensorUrl()
        {
            // Only a missing LicensorUrl key falls back to the default; a present but empty value
            // is used as is.
            string url = ConfigurationManager.AppSettings["LicensorUrl"];
            if (url == null)
                url = DefaultLicensorUrl;
            return url;
        }

    }
}
