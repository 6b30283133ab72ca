/*
 * Builds the anonymous telemetry user id once per process from a SHA-256 hash of the machine name
 * and user name.
 */
using System.Security.Cryptography;

namespace Ranorex.Core.Telemetry.Util;

internal sealed class UserId
{
    public static readonly string Id = Create();

    /// <summary>
    /// The two names are joined with no separator before hashing.
    /// </summary>
    private static string Create() => GetHash256HexString(System.Environment.MachineName + System.Environment.UserName);

    private static string GetHash256HexString(string data)
    {
        using var sha256 = SHA256.Create();
        sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(data));
        // BitConverter writes the 32 hash bytes as uppercase hex pairs separated by hyphens,
        // giving a 95-character string.
        return BitConverter.ToString(sha256.Hash!);

    }

}
