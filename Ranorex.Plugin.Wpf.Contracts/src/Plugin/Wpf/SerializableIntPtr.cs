/*
 * Stores a pointer-sized handle as a 64-bit long and converts it back to IntPtr.
 */
using System;
using CoreSystem = System;

namespace Ranorex.Plugin.Wpf
{
    public struct SerializableIntPtr
    {
        public long Value { get; set; }

        public SerializableIntPtr(long value)
        {
            Value = value;
        }

        public SerializableIntPtr(IntPtr value)
        {
            Value = value.ToInt64();
        }

        public System.IntPtr ToIntPtr()
        {
            // With a 4-byte IntPtr, a value above int.MaxValue cannot fit, so IntPtr.Zero is
            // returned instead.
            if (CoreSystem.IntPtr.Size <= 4 && Value > int.MaxValue)
            {
                return CoreSystem.IntPtr.Zero;
            }

            else
            {
                return new System.IntPtr(Value);
            }
        }
    }
}
