using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>Slider</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class Slider : Ranorex.Adapter {
        /// <exclude />
        protected Slider()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>Slider</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public Slider(Ranorex.Core.Element element)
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
            set {
                Element.SetAttributeValue("value", value);
            }
        }

        /// <summary>
        /// Slider role. 
        /// </summary>
        /// <value>
        /// Slider role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "slider" }; }
        }

        /// <summary>
        /// Create a <c>Slider</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.Slider(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>Slider</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>Slider</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.Slider FromPath(string path)
        {
            return new Ranorex.Slider(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>Slider</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.Slider(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>Slider</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>Slider</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.Slider FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.Slider(element);
        }
    }
}
#pragma warning restore
