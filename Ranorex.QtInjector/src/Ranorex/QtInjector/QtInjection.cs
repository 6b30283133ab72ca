using System.Security.Permissions;
using System;

namespace Ranorex.QtInjector
{
    public static class QtInjection
    {
        private static bool hookQtInstalled = false;

        /// <summary>
        /// registers the QtInjection, specifying an path at runtime where the qt dlls can be found
        /// </summary>
        public static void Register(string qtLibPath)
        {
            if (!hookQtInstalled)
            {
                // Important: Find the qt-libs
                Rxqt.InstallQtPipe(qtLibPath);
                hookQtInstalled = true;
            }
        }
    }

    /// <summary>
    /// Represents an object pointer
    /// </summary>
    [Serializable]
    public struct ObjPtr
    {
        /// <summary>
        /// Value of the pointer
        /// </summary>
        public long Value;

        public ObjPtr(long value)
        {
            Value = value;
        }
    }
}
