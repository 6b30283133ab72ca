/*
 * Wraps a window handle string, checked by CheckIsReadable, as a value whose equality and hash
 * code ignore case, so handles can be compared and used as dictionary keys.
 */
using System;
using Ranorex.Common.Validation;

namespace Ranorex.Plugin.Driver
{
    internal sealed class WindowHandle : IEquatable<WindowHandle>
    {
        private readonly string handle;

        public WindowHandle (string handle)
        {
            this.handle = handle.CheckIsReadable(nameof(handle));
        }

        public string Value { get { return handle; } }

        public bool Equals(WindowHandle other)
        {
            if (other == null)
            {
                return false;
            }

            return this.Value.Equals(other.Value, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return this.Value;
        }
        #region overrides of Object

        public override bool Equals (object obj)
        {
            return this.Equals(obj as WindowHandle);
        }

        public override int GetHashCode ()
        {
            // Uses the same ordinal, case-insensitive rule as Equals, so "AB" and "ab" are equal
            // and hash alike.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Value);
        }
        #endregion
    }
}
