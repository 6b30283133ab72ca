using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter for an iOS app (elements with the <c>IosApp</c> capability of the mobile plug-in).
    /// </summary>
    public class IosApp : Ranorex.Adapter
    {
        /// <exclude />
        protected IosApp()
            : base()
        {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>IosApp</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        public IosApp(Element element)
            : base(element)
        {
        }

        /// <inheritdoc />
        protected override string[] RequiredCapabilities
        {
            get { return new string[] { "iosapp" }; }
        }
    }
}
