/*
 * Names the configuration and license files whose locations the path service looks up for reading
 * and creating.
 */
namespace Ranorex.Libs.IO
{   
    internal enum RanorexFile
    {
        RanorexConfig,
        RanorexUIConfig,
        RanorexVersionIndependentConfig,
        AllSupportedRanorexConfigFiles,
        AllSupportedRanorexUIConfigFiles,
        RanorexLicenseFile,
        RanorexLicenseManagerFile
    }
}
