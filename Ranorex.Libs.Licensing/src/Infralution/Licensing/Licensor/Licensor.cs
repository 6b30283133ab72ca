/*
 * Calls five remote licensing operations through hand-built SOAP 1.1 requests posted over HTTP.
 * Each public method builds a body element in the licensing namespace and passes it to InvokeSoap.
 * InvokeSoap wraps it in an envelope, posts it synchronously to Url and returns the response Body.
 * The callers then turn the result text into a date, an enum value plus an out message, or a raw
 * string. The public constructor gives Url a default endpoint; the internal one does not.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;

namespace Infralution.Licensing.Licensor
{
    /// <summary>
    /// Manual SOAP client.
    /// Sends SOAP envelopes via HttpClient and parses responses with XDocument.
    /// </summary>
    public class Licensor : IDisposable
    {
        private static readonly XNamespace SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        /// <summary>
        /// Request and response elements are matched only in this namespace.
        /// </summary>
        private static readonly XNamespace LicNs = "http://ranorex.com/licensing";

        /// <summary>
        /// Shared by every call; Dispose releases it and sets it to null, after which no call may
        /// be made.
        /// </summary>
        private HttpClient httpClient;

        public Licensor()
        {
            httpClient = new HttpClient();
            // A default endpoint that callers can replace through Url before calling.
            Url = "http://localhost/LicenseAuth/Licensor.asmx";
        }

        /// <summary>
        /// Constructor with a custom HttpClient.
        /// </summary>
        internal Licensor(HttpClient client)
        {
            // Url stays null on this path, so the caller must assign it.
            httpClient = client;
        }

        /// <summary>
        /// The URL of the licensor server endpoint.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Success is shown only by the absence of an exception; the response is ignored.
        /// </summary>
        public void Ping()
        {
            var body = new XElement(LicNs + "Ping");
            InvokeSoap("http://ranorex.com/licensing/Ping", body);
        }

        public DateTime Synchronize()
        {
            var body = new XElement(LicNs + "Synchronize");
            var response = InvokeSoap("http://ranorex.com/licensing/Synchronize", body);
            var resultElement = response.Element(LicNs + "SynchronizeResponse")?.Element(LicNs + "SynchronizeResult");
            // DateTime.Parse uses the current thread culture, and a value carrying a UTC offset is
            // converted to local time.
            return DateTime.Parse(resultElement?.Value ?? throw new InvalidOperationException("Missing SynchronizeResult in SOAP response."));
        }

        public Ranorex.Tools.LicenseService.TransferStatus RequestTransfer(int keySerial, string encryptedKey, string oldHostName, string newHostName, out string resultMessage)
        {
            var body = new XElement(LicNs + "RequestTransfer",
                new XElement(LicNs + "keySerial", keySerial),
                new XElement(LicNs + "encryptedKey", encryptedKey),
                new XElement(LicNs + "oldHostName", oldHostName),
                new XElement(LicNs + "newHostName", newHostName));
            var response = InvokeSoap("http://ranorex.com/licensing/RequestTransfer", body);
            var responseEl = response.Element(LicNs + "RequestTransferResponse");
            var resultValue = responseEl?.Element(LicNs + "RequestTransferResult")?.Value
                ?? throw new InvalidOperationException("Missing RequestTransferResult in SOAP response.");
            var result = resultValue;
            // resultMessage is a sibling of the result element, and it is null when the server
            // omits it.
            resultMessage = responseEl?.Element(LicNs + "resultMessage")?.Value;
            // Enum.Parse is case-sensitive and throws ArgumentException for an unknown name; a
            // numeric string such as "1" maps to the member with value 1.
            return (Ranorex.Tools.LicenseService.TransferStatus)Enum.Parse(typeof(Ranorex.Tools.LicenseService.TransferStatus), result);
        }

        public string AuthenticateEx(string key, string hostName)
        {
            var body = new XElement(LicNs + "AuthenticateEx",
                new XElement(LicNs + "key", key),
                new XElement(LicNs + "hostName", hostName));
            var response = InvokeSoap("http://ranorex.com/licensing/AuthenticateEx", body);
            var resultElement = response.Element(LicNs + "AuthenticateExResponse")?.Element(LicNs + "AuthenticateExResult");
            // Returns the result text unchanged, with no decoding.
            return resultElement?.Value ?? throw new InvalidOperationException("Missing AuthenticateExResult in SOAP response.");
        }

        public void Dispose()
        {
            // Safe to call twice because of the null-conditional.
            httpClient?.Dispose();
            httpClient = null;
        }

        private XElement InvokeSoap(string soapAction, XElement body)
        {
            var envelope = new XDocument(
                new XElement(SoapNs + "Envelope",
                    new XAttribute(XNamespace.Xmlns + "soap", SoapNs),
                    new XElement(SoapNs + "Body", body)));
            var content = new StringContent(envelope.ToString(), Encoding.UTF8, "text/xml");
            content.Headers.Add("SOAPAction", "\"" + soapAction + "\"");
            // Blocks the calling thread until the response arrives; the original exception is
            // rethrown unwrapped.
            var responseMessage = httpClient.PostAsync(Url, content).GetAwaiter().GetResult();
            // A fault sent with an error status throws HttpRequestException here before its body
            // is read.
            responseMessage.EnsureSuccessStatusCode();
            var responseXml = responseMessage.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            var doc = XDocument.Parse(responseXml);
            var responseBody = doc.Root?.Element(SoapNs + "Body");
            if (responseBody == null)
                throw new InvalidOperationException("Invalid SOAP response: missing Body element.");
            return responseBody;
        }
    }
}
