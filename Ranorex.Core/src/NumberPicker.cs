using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>NumberPicker</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class NumberPicker : Ranorex.Adapter {
        /// <exclude />
        protected NumberPicker()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>NumberPicker</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public NumberPicker(Ranorex.Core.Element element)
            : base(element) {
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
        /// NumberPicker role. 
        /// </summary>
        /// <value>
        /// NumberPicker role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "numberpicker" }; }
        }

        /// <summary>
        /// Create a <c>NumberPicker</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.NumberPicker(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>NumberPicker</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>NumberPicker</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.NumberPicker FromPath(string path)
        {
            return new Ranorex.NumberPicker(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>NumberPicker</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.NumberPicker(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>NumberPicker</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>NumberPicker</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.NumberPicker FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.NumberPicker(element);
        }
    }
}
#pragma warning restore
