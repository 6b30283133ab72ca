/*
 * Recognises settings files by extension: for example, "a.asd" matches, while "a.ASD" fails the
 * ordinal, case-sensitive comparison.
 */
using System.IO;
using Ranorex.Contracts.Integrations.ADO;
using static Ranorex.Libs.Services;

namespace Ranorex.Integrations.ADO;

internal static class AdoUtil
{
    public const string AdoSettingsFileExtension = ".asd";

    public static bool IsAdoSettingsFile(string fileName)
    {
        return Path.GetExtension(fileName) == AdoSettingsFileExtension;
    }
}
