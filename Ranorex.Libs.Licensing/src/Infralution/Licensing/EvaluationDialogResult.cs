/*
 * Fixed values 0 to 2 name the evaluation dialog's possible results.
 */
namespace Infralution.Licensing {
    internal enum EvaluationDialogResult {
        Exit = 0,
        Continue = 1,
        InstallLicense = 2
    }
}
