using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter for an Android app (elements with the <c>AndroidApp</c> capability of the mobile plug-in).
    /// </summary>
    public class AndroidApp : Ranorex.Adapter
    {
        /// <exclude />
        protected AndroidApp()
            : base()
        {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>AndroidApp</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        public AndroidApp(Element element)
            : base(element)
        {
        }

        /// <inheritdoc />
        protected override string[] RequiredCapabilities
        {
            get { return new string[] { "androidapp" }; }
        }
    }
}
