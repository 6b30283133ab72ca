/*
 * Holds the case-insensitive identifier created for the WebDocument capability name.
 */
using Ranorex.Core;

namespace Ranorex.Plugin.Integrate.Capabilities
{
    internal static class WebDocumentCapability
    {
        public static readonly string Identifier = Descriptor.CreateCaseInsensitiveIdentifier("WebDocument");
    }
}
