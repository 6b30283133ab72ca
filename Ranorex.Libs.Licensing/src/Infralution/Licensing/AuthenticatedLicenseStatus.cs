namespace Infralution.Licensing {
    /// <summary>
    /// Describes the use of a license:
    /// * <see cref="Unvalidated"/>         License not yet validated
    /// * <see cref="Unauthenticated"/>     validation succeeded, but not authenticated
    /// * <see cref="Valid"/> valid license found
    /// * <see cref="InvalidKey"/> at least one licence key was invalid
    /// * <see cref="InvalidComputer"/> license isn't for this computer
    /// * <see cref="InvalidProduct"/> license isn't for this product
    /// * <see cref="InvalidSignature"/> hash value of the last use-period isn't correct
    /// * <see cref="MetaDataValidationFailed"/> validation of metadata failed
    /// </summary>
    internal enum AuthenticatedLicenseStatus {
        Unvalidated,
        Unauthenticated,
        Valid,
        InvalidComputer,
        InvalidProduct,
        InvalidKey,
        InvalidSignature,
        MetaDataValidationFailed
    }
}
