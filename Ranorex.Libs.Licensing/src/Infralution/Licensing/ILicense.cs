namespace Infralution.Licensing {
    /// <summary>
    /// Interface for a license
    /// </summary>
    internal interface ILicense {
        /// <summary>
        /// License serial number
        /// </summary>
        int SerialNo { get; }

        /// <summary>
        /// License product integrity check hash
        /// </summary>
        string ProductInfo { get; }
    }
}
