using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Interface for elements that can become 'dead'.
    /// </summary>
    internal interface IZombieable
    {
        /// <summary>
        /// Confirms whether the element became dead, i.e. cannot be used anymore.
        /// </summary>
        bool IsDead { get; }

        /// <summary>
        /// Marks the element as 'dead' or 'zombie'. Such elements cannot be used anymore.
        /// </summary>
        void SetDead();
    }

    internal enum WpfRequestHandler
    {
        /// <summary>
        /// None is the zero value and therefore the default of an unset field.
        /// </summary>
        None,
        Role,
        Strategy,
        ContainingElement
    }

    internal enum ZombieCheckOptions
    {
        /// <summary>
        /// Default is the zero value and therefore what an unset option means.
        /// </summary>
        Default,

        IgnoreErrors,

        ThrowJustDiedException
    }
}
