namespace Ranorex.Core.Utils.Xml
{
    /// <summary>
    /// Stores data as it is.
    /// </summary>
    internal sealed class IdentityDataWrapper : IDataWrapper
    {
        public string Unwrap(string data)
        {
            return data;
        }

        public string Wrap(string data)
        {
            return data;
        }
    }
}
