using System.ComponentModel;

namespace Infralution.Licensing
{
    /// <summary>
    /// A license given by a license key which carries the serial number and product info signed
    /// with the product's key.
    /// </summary>
    internal class EncryptedLicense : License, ILicense
    {
        private readonly string licenseKey;

        public EncryptedLicense(string licenseKey, int serialNo, string productInfo)
        {
            this.licenseKey = licenseKey;
            SerialNo = serialNo;
            ProductInfo = productInfo;
        }

        public override string LicenseKey
        {
            get { return licenseKey; }
        }

        public int SerialNo { get; }

        public string ProductInfo { get; }

        public override void Dispose()
        {
        }
    }
}
