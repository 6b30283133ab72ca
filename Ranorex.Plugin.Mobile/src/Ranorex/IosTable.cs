using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter for a table of an iOS app (elements with the <c>IosTable</c> capability of the mobile plug-in).
    /// </summary>
    public class IosTable : Ranorex.Adapter
    {
        /// <exclude />
        protected IosTable()
            : base()
        {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>IosTable</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        public IosTable(Element element)
            : base(element)
        {
        }

        /// <inheritdoc />
        protected override string[] RequiredCapabilities
        {
            get { return new string[] { "iostable" }; }
        }
    }
}
