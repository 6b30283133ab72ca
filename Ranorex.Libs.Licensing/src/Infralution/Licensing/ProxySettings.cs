using System;
using System.Net;

namespace Infralution.Licensing;

/// <summary>
/// Settings for native HTTP proxies
/// </summary>
public class ProxySettings
{
    public enum AuthenticationType
    {
        /// <summary>
        /// No authentication
        /// </summary>
        Anonymous,

        /// <summary>
        /// Use default OS credentials
        /// </summary>
        Default,

        /// <summary>
        /// Use custom credentials
        /// </summary>
        Custom
    }

    /// <summary>
    /// The proxy URL.
    /// An empty string or <c>null</c> denotes no use of a proxy.
    /// </summary>
    public string URL { get; }

    /// <summary>
    /// The way to authenticate against the proxy.
    /// When <see cref="URL"/> is not set, this setting will be ignored.
    /// </summary>
    public AuthenticationType AuthType { get; }

    /// <summary>
    /// The credentials used to authenticate against the proxy.
    /// Only applicable when <see cref="AuthType"/> is set to <see cref="AuthenticationType.Custom"/>.
    /// </summary>
    public NetworkCredential? Credentials { get; }

    /// <summary>
    /// Initialize a ProxySettings object with no proxy in use.
    /// </summary>
    public ProxySettings()
    {
        // AuthType keeps its default value, Anonymous.
        URL = string.Empty;
    }

    /// <summary>
    /// Initializes a new ProxySettings object.
    /// </summary>
    /// <param name="url">URL of the proxy (OS format)</param>
    /// <param name="authType">How to authenticate against the proxy</param>
    public ProxySettings(string url, AuthenticationType authType)
        : this(url, authType, null)
    { }

    /// <inheritdoc cref="ProxySettings(string, ProxySettings.AuthenticationType)"/>
    /// <param name="credentials">Credentials to authenticate against the proxy</param>
    public ProxySettings(string url, NetworkCredential credentials)
        : this(url, AuthenticationType.Custom, credentials)
    { }

    /// <inheritdoc cref="ProxySettings(string, ProxySettings.AuthenticationType)"/>
    /// <inheritdoc cref="ProxySettings(string, NetworkCredential)"/>
    private ProxySettings(string url, AuthenticationType authType, NetworkCredential? credentials)
    {
        // Null is refused, but an empty URL is allowed and means no proxy.
        URL = url ?? throw new ArgumentNullException(nameof(url));
        AuthType = authType;
        Credentials = credentials;
    }

    /// <summary>
    /// Creates the .NET object from this wrapper that is fit to be used in .NET HTTP communications.
    /// </summary>
    /// <returns>
    /// A proxy object derived from .NET's IWebProxy interface.<br/>
    /// Will return <c>null</c> if the current object has no proxy URL set.
    /// </returns>
    public IWebProxy? ToWebProxy()
    {
        // A URL of only whitespace also counts as no proxy.
        if (string.IsNullOrWhiteSpace(URL))
            return null;
        var webProxy = new WebProxy(URL);
        switch (AuthType)
        {
            case AuthenticationType.Anonymous:
                // Set explicitly, so anonymous use never falls back to the OS credentials.
                webProxy.UseDefaultCredentials = false;
                break;

            case AuthenticationType.Default:
                webProxy.UseDefaultCredentials = true;
                break;

            case AuthenticationType.Custom:
                webProxy.UseDefaultCredentials = false;
                // Any credentials stored with another AuthType are ignored here.
                webProxy.Credentials = Credentials;
                break;
        }

        return webProxy;
    }
}
