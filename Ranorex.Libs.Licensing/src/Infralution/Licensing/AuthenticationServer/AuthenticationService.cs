/*
 * Sends five remote operations to a server as hand-built SOAP 1.1 requests over HTTP. Each public
 * method builds a body element in the operation namespace, base64-encoding its byte arrays, and
 * passes it to InvokeSoap with the operation's action URI. InvokeSoap wraps the body in an
 * envelope, posts it synchronously to Url, requires a success status and returns the response
 * Body. Authenticate and GetAuthenticationData then read one result element and base64-decode it;
 * the other three ignore the response. Url must be set before the first call, and no call may
 * follow Dispose, because the shared client field is then null.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;

namespace Infralution.Licensing.AuthenticationServer
{
    /// <summary>
    /// Manual SOAP client.
    /// Sends SOAP envelopes via HttpClient and parses responses with XDocument.
    /// </summary>
    internal class AuthenticationService : IDisposable
    {
        /// <summary>
        /// Request Envelope and Body elements are written in this namespace, and the response Body
        /// is found only if it uses the same one.
        /// </summary>
        private static readonly XNamespace SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        /// <summary>
        /// Parameter, response and result elements all use this namespace, so a result element in
        /// any other namespace is reported as missing.
        /// </summary>
        private static readonly XNamespace AuthNs = "http://infralution.com/webservices";

        /// <summary>
        /// One client serves every call of the instance; Dispose releases it and clears the field.
        /// </summary>
        private HttpClient httpClient;

        public AuthenticationService() : base()
        {
            // Url is left null here and must be assigned before a call.
            httpClient = new HttpClient();
        }

        /// <summary>
        /// Constructor with a custom HttpClient.
        /// </summary>
        internal AuthenticationService(HttpClient client)
        {
            // The injected client is disposed by Dispose like an internally created one.
            httpClient = client;
        }

        /// <summary>
        /// The URL of the authentication server endpoint.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Null encryptedArgs makes Convert.ToBase64String throw before any request is sent; bytes
        /// {1, 2, 3}, for example, are sent as the text "AQID".
        /// </summary>
        public byte[] Authenticate(string productName, string sessionKey, byte[] encryptedArgs)
        {
            var body = new XElement(AuthNs + "Authenticate",
                new XElement(AuthNs + "productName", productName),
                new XElement(AuthNs + "sessionKey", sessionKey),
                new XElement(AuthNs + "encryptedArgs", Convert.ToBase64String(encryptedArgs)));
            var response = InvokeSoap("http://infralution.com/webservices/Authenticate", body);
            // The null-conditional chain yields null when either element is absent, so the next
            // line throws InvalidOperationException rather than NullReferenceException.
            var resultElement = response.Element(AuthNs + "AuthenticateResponse")?.Element(AuthNs + "AuthenticateResult");
            // Result text that is not valid base64 makes FromBase64String throw FormatException.
            return Convert.FromBase64String(resultElement?.Value ?? throw new InvalidOperationException("Missing AuthenticateResult in SOAP response."));
        }

        /// <summary>
        /// The signature goes next to the encrypted arguments as a second base64 field; nothing is
        /// returned.
        /// </summary>
        public void SetAuthenticationLimits(string productName, string sessionKey, byte[] encryptedArgs, byte[] signature)
        {
            var body = new XElement(AuthNs + "SetAuthenticationLimits",
                new XElement(AuthNs + "productName", productName),
                new XElement(AuthNs + "sessionKey", sessionKey),
                new XElement(AuthNs + "encryptedArgs", Convert.ToBase64String(encryptedArgs)),
                new XElement(AuthNs + "signature", Convert.ToBase64String(signature)));
            // The response body is discarded, so failure shows only as an exception from
            // InvokeSoap.
            InvokeSoap("http://infralution.com/webservices/SetAuthenticationLimits", body);
        }

        public void DeleteAuthentication(string productName, string sessionKey, byte[] encryptedArgs, byte[] signature)
        {
            var body = new XElement(AuthNs + "DeleteAuthentication",
                new XElement(AuthNs + "productName", productName),
                new XElement(AuthNs + "sessionKey", sessionKey),
                new XElement(AuthNs + "encryptedArgs", Convert.ToBase64String(encryptedArgs)),
                new XElement(AuthNs + "signature", Convert.ToBase64String(signature)));
            InvokeSoap("http://infralution.com/webservices/DeleteAuthentication", body);
        }

        public void DeleteAllAuthentications(string productName, string sessionKey, byte[] encryptedArgs, byte[] signature)
        {
            var body = new XElement(AuthNs + "DeleteAllAuthentications",
                new XElement(AuthNs + "productName", productName),
                new XElement(AuthNs + "sessionKey", sessionKey),
                new XElement(AuthNs + "encryptedArgs", Convert.ToBase64String(encryptedArgs)),
                new XElement(AuthNs + "signature", Convert.ToBase64String(signature)));
            InvokeSoap("http://infralution.com/webservices/DeleteAllAuthentications", body);
        }

        /// <summary>
        /// Sends the same four fields as SetAuthenticationLimits but decodes a base64 result like
        /// Authenticate.
        /// </summary>
        public byte[] GetAuthenticationData(string productName, string sessionKey, byte[] encryptedArgs, byte[] signature)
        {
            var body = new XElement(AuthNs + "GetAuthenticationData",
                new XElement(AuthNs + "productName", productName),
                new XElement(AuthNs + "sessionKey", sessionKey),
                new XElement(AuthNs + "encryptedArgs", Convert.ToBase64String(encryptedArgs)),
                new XElement(AuthNs + "signature", Convert.ToBase64String(signature)));
            var response = InvokeSoap("http://infralution.com/webservices/GetAuthenticationData", body);
            var resultElement = response.Element(AuthNs + "GetAuthenticationDataResponse")?.Element(AuthNs + "GetAuthenticationDataResult");
            return Convert.FromBase64String(resultElement?.Value ?? throw new InvalidOperationException("Missing GetAuthenticationDataResult in SOAP response."));
        }

        public void Dispose()
        {
            // The null-conditional makes a second Dispose harmless.
            httpClient?.Dispose();
            httpClient = null;
        }

        /// <summary>
        /// Returns the response Body element, not the operation response inside it; callers
        /// navigate from there.
        /// </summary>
        private XElement InvokeSoap(string soapAction, XElement body)
        {
            var envelope = new XDocument(
                new XElement(SoapNs + "Envelope",
                    new XAttribute(XNamespace.Xmlns + "soap", SoapNs),
                    new XElement(SoapNs + "Body", body)));
            var content = new StringContent(envelope.ToString(), Encoding.UTF8, "text/xml");
            // SOAP 1.1 expects the SOAPAction header value in double quotes, so they are added
            // around the action URI.
            content.Headers.Add("SOAPAction", "\"" + soapAction + "\"");
            // Blocking on the task with GetAwaiter().GetResult() rethrows the original exception
            // instead of an AggregateException.
            var responseMessage = httpClient.PostAsync(Url, content).GetAwaiter().GetResult();
            // A non-2xx status throws HttpRequestException before the body is read, so a SOAP
            // fault returned with status 500 is never parsed.
            responseMessage.EnsureSuccessStatusCode();
            var responseXml = responseMessage.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            // Malformed response XML throws XmlException here.
            var doc = XDocument.Parse(responseXml);
            // Body is looked for only as a direct child of the root element.
            var responseBody = doc.Root?.Element(SoapNs + "Body");
            if (responseBody == null)
                throw new InvalidOperationException("Invalid SOAP response: missing Body element.");
            return responseBody;
        }
    }
}
