namespace Ranorex.Addins
{
    /// <summary>
    /// Interface for classes that need a 'source code' property from a given RXC-File element.
    /// </summary>
    internal interface IHasItemSource
    {
        /// <summary>
        /// Gets the source code of the corresponding RXC-File element. 
        /// </summary>
        object Source { get; }

        /// <summary>
        /// Reads the source code of the corresponding RXC-File element.
        /// </summary>
        void UpdateSource();

        /// <summary>
        /// Counterpart to UpdateSource for dropping the Source that was read.
        /// </summary>
        void ClearSource();
    }
}
