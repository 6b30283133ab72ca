/*
 * Wraps a UDID string so that two ids with the same text in any letter case are equal and hash
 * alike, which lets them serve as keys in sets and dictionaries. A null UDID is rejected at
 * construction.
 */
using System;

namespace Ranorex.Plugin.Mobile.Tools.Ios
{
    /// <summary>
    /// The unique device id (UDID) of an iOS device.
    /// </summary>
    internal sealed class IosDeviceId : IEquatable<IosDeviceId>
    {
        private readonly string udid;

        public IosDeviceId(string udid)
        {
            this.udid = udid ?? throw new ArgumentNullException(nameof(udid));
        }

        public bool Equals(IosDeviceId other)
        {
            // A null argument is never equal.
            return other != null && string.Equals(udid, other.udid, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IosDeviceId);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(udid);
        }

        public override string ToString()
        {
            return udid;
        }
    }
}
