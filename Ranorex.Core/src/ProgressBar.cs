using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>ProgressBar</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class ProgressBar : Ranorex.Adapter {
        /// <exclude />
        protected ProgressBar()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>ProgressBar</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public ProgressBar(Ranorex.Core.Element element)
            : base(element) {
        }

        /// <summary>
        /// This property gets the attribute value 'MaxValue' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual double MaxValue {
            get {
                return GetAttributeValue<double>("maxvalue");
            }
        }

        /// <summary>
        /// This property gets the attribute value 'MinValue' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual double MinValue {
            get {
                return GetAttributeValue<double>("minvalue");
            }
        }

        /// <summary>
        /// This property gets the attribute value 'Value' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual double Value {
            get {
                return GetAttributeValue<double>("value");
            }
        }

        /// <summary>
        /// ProgressBar role. 
        /// </summary>
        /// <value>
        /// ProgressBar role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "progressbar" }; }
        }

        /// <summary>
        /// Create a <c>ProgressBar</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.ProgressBar(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>ProgressBar</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>ProgressBar</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.ProgressBar FromPath(string path)
        {
            return new Ranorex.ProgressBar(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>ProgressBar</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.ProgressBar(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>ProgressBar</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>ProgressBar</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.ProgressBar FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.ProgressBar(element);
        }
    }
}
#pragma warning restore
