using System;

namespace Ranorex.Core.FastXml
{
    /// <summary>
    /// Thrown when XML text cannot be read into a document (the libraries below the core create it by its name).
    /// </summary>
    public class XmlDocException : RanorexException
    {
        public XmlDocException(string message)
            : base(message)
        {
        }

        public XmlDocException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
