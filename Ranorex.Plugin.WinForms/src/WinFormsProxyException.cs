/*
 * Defines a serializable exception type that adds no members to Exception; each constructor passes
 * its arguments unchanged to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Ranorex.Plugin.WinForms
{
    [Serializable]
    internal class WinFormsProxyException : Exception
    {
        public WinFormsProxyException()
        {
            // Empty
        }

        public WinFormsProxyException(string message) : base(message)
        {
            // Empty
        }

        public WinFormsProxyException(string message, Exception innerException) : base(message, innerException)
        {
            // Empty
        }
	
        /// <summary>
        /// Serialization calls this constructor to rebuild the exception from stored data.
        /// </summary>
        protected WinFormsProxyException(SerializationInfo si, StreamingContext sc) : base(si, sc)
        {
            // Empty
        }
    }
}
