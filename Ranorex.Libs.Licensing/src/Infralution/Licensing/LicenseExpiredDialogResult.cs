/*
 * The same three results, with fixed values 0 to 2, for the license-expired dialog.
 */
namespace Infralution.Licensing {
    internal enum LicenseExpiredDialogResult {
        Exit = 0,
        Continue = 1,
        InstallLicense = 2
    }
}
