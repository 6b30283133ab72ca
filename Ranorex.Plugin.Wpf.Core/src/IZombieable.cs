using System.Runtime.CompilerServices;

namespace Ranorex.Plugin
{
    /// <summary>
    /// [S] Provides a single flag for objects describing the status of a zombieable object.
    /// </summary>
    internal interface IZombieable
    {
        /// <summary>
        /// [S] A value indicating whether the object is dead.
        /// </summary>
        bool IsDead { get; }

        /// <summary>
        /// [S] Marks the object as dead.
        /// </summary>
        void SetDead();
    }
}
