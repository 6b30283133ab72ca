/*
 * Exposes one yes/no check of whether the current license is supported.
 */
namespace RexAssistant.Core.Services
{
    public interface ILicenseProvider
    {
        bool IsSupportedForCurrentLicense();
    }
}
