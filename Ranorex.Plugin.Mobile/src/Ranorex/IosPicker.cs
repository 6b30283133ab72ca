using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter for a picker of an iOS app (elements with the <c>IosPicker</c> capability of the mobile plug-in).
    /// </summary>
    public class IosPicker : Ranorex.Adapter
    {
        /// <exclude />
        protected IosPicker()
            : base()
        {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>IosPicker</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        public IosPicker(Element element)
            : base(element)
        {
        }

        /// <inheritdoc />
        protected override string[] RequiredCapabilities
        {
            get { return new string[] { "iospicker" }; }
        }
    }
}
