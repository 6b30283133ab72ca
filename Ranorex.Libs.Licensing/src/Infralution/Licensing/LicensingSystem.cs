/*
 * Holds the process-wide licensing configuration and clock, and checks assemblies and the call
 * stack against a fixed set of public key tokens. Init stores the configuration, and once a
 * non-null configuration is set, a second Init throws. Each read of Config or TimeSource checks
 * again that the stored object's type comes from an assembly with one of the three accepted
 * tokens, and throws if it does not. When Init gets no clock, TimeSource keeps Clock.Instance.
 */
using Ranorex.Common.Time;

namespace Infralution.Licensing;

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

public static class LicensingSystem
{
    /// <summary>
    /// Starts as Clock.Instance, so TimeSource can be read before Init and is kept when Init gets
    /// null.
    /// </summary>
    private static IClock _timeSource = Clock.Instance;

    public interface ILicensingSystemConfiguration
    {
        ILogger Logger { get; }

        /// <summary>
        /// Whether or not the stack frame should be checked against relevant callers.
        /// </summary>
        bool CheckStackFrame { get; }

        bool IsFileSignatureCheckRequired(License license);

        int ClientEpoch { get; }

        string FormatVersionName(string prefix, int versionNumberCount);

        string RanorexVersionInfoTagName { get; }

        string LicensingHelpUrl { get; }

        string GetExistingOrCreateFilePath_License();

        string GetCreateFilePath_License();

        string GetCreateFilePath_ManagerFile();

        Ranorex.Common.Types.Opt<string> TryGetExistingFilePath_ManagerFile();
    }

    public static byte[] RanorexToken => [0xB7, 0x98, 0x50, 0x6B, 0x57, 0x4E, 0xBC, 0x9A];

    public static byte[] RanorexHellToken => [0xE2, 0x76, 0xB5, 0xE0, 0x40, 0x50, 0xC7, 0xAE];

    public static byte[] RanorexBetaToken => [0xF8, 0x68, 0x30, 0x19, 0xE5, 0xBD, 0x96, 0x50];

    private static ILicensingSystemConfiguration? _config;

    public static ILicensingSystemConfiguration? Config
    {
        get
        {
            if (_config is not null && !IsRanorexCreatedAssembly(_config.GetType().Assembly))
                throw new InvalidOperationException($"{nameof(LicensingSystem)}: config tampered.");
            return _config;
        }
        private set
        {
            if (_config is not null)
                throw new InvalidOperationException($"{nameof(LicensingSystem)}: config set twice.");
            _config = value;
        }
    }

    public static IClock? TimeSource
    {
        get
        {
            if (_timeSource is not null && !IsRanorexCreatedAssembly(_timeSource.GetType().Assembly))
                throw new InvalidOperationException($"{nameof(LicensingSystem)}: clock tampered.");
            return _timeSource;
        }
        private set => _timeSource = value!;
    }

    public static void Init(ILicensingSystemConfiguration config, IClock? timeSource = null)
    {
        Config = config;
        // With no clock passed, this reads the TimeSource getter, which checks the current clock
        // again before it is stored back.
        TimeSource = timeSource ?? TimeSource;
    }

    public static bool IsRanorexCreatedAssembly(Assembly assembly)
    {
        var token = assembly.GetName().GetPublicKeyToken();

        // True when the assembly's token equals any of the three accepted tokens.
        return new[]
        {
            RanorexToken,
            RanorexHellToken,
            RanorexBetaToken
        }.Any(t => LicenseUtilities.ArrayEqual(token, t));
    }

    public static bool CheckStackFrame()
    {
        // This token only lets frames be skipped; IsRanorexCreatedAssembly does not accept it.
        var rxToken = new byte[] { 0xB7, 0x7A, 0x5C, 0x56, 0x19, 0x34, 0xE0, 0x89 };

        // Fails at once if this assembly itself lacks an accepted token.
        if (!IsRanorexCreatedAssembly(typeof(LicensingSystem).Assembly))
            return false;

        var st = new StackTrace();
        var frames = st.GetFrames();
        if (frames is null)
        {
            return false;
        }

        // Walks frames from the innermost call outward. Frames from this assembly or carrying
        // rxToken are skipped, and the first other frame decides the result. If every frame is
        // skipped, the result is true.
        foreach (var frame in frames)
        {
            var method = frame.GetMethod()!;

            // A frame whose method has neither a reflected nor a declaring type ends the check
            // with false.
            var type = method.ReflectedType ?? method.DeclaringType;

            if (type is null) return false;

            var assembly = type.Assembly;

            if (assembly is null)
                return false;

            var keyToken = type.Assembly.GetName().GetPublicKeyToken();

            if (
                assembly == typeof(LicensingSystem).Assembly ||
                LicenseUtilities.ArrayEqual(keyToken, rxToken))
                continue;

            if (IsRanorexCreatedAssembly(assembly))
                return true;

            return false;
        }

        return true;
    }
}
