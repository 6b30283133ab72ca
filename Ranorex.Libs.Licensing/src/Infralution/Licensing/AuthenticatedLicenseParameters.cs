namespace Infralution.Licensing
{
    /// <summary>
    /// The product's licensing parameters: product name, authentication server and the RSA public
    /// key (XML) licenses are signed with. The key of the product is not part of this source tree;
    /// without it no license validates.
    /// </summary>
    internal class AuthenticatedLicenseParameters
    {
        public string ProductName { get; set; }

        public string AuthenticationServerURL { get; set; }

        public string RSAKeyValue { get; set; }
    }
}
