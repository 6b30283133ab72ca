namespace Ranorex.Core.Utils.Xml
{
    /// <summary>
    /// Represents an service to wrap string data and unwrap wrapped string data,
    /// e.g. for sensitive parameters in datasource entries.
    /// 
    /// To be used by all kinds of IDataStore implementations.
    /// 
    /// Makes wrapping a pluggable concept.
    /// </summary>
    internal interface IDataWrapper
    {
        /// <summary>
        /// Unwraps the specified string back to the original representation.
        /// </summary>
        /// <param name="data">The data to unwrap.</param>
        /// <returns></returns>
        string Unwrap(string data);

        /// <summary>
        /// Wraps the specified string with some normally invisible representation
        /// e.g. to store sensitive data.
        /// </summary>
        /// <param name="data">The data to wrap.</param>
        /// <returns></returns>
        string Wrap(string data);

    }
}
