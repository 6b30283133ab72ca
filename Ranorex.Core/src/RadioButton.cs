using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>RadioButton</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class RadioButton : Ranorex.Adapter {
        /// <exclude />
        protected RadioButton()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>RadioButton</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public RadioButton(Ranorex.Core.Element element)
            : base(element) {
        }

        /// <summary>
        /// This property gets the attribute value 'Checked' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual bool Checked {
            get {
                return GetAttributeValue<bool>("checked");
            }
        }

        /// <summary>
        /// This property gets the attribute value 'Text' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual string Text {
            get {
                return GetAttributeValue<string>("text");
            }
        }

        #region Select()
        /// <summary>
        /// Invokes the action 'Select' on this element.
        /// </summary>
        public virtual void Select() {
            Element.InvokeAction("select");
        }
        #endregion

        /// <summary>
        /// RadioButton role. 
        /// </summary>
        /// <value>
        /// RadioButton role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "radiobutton" }; }
        }

        /// <summary>
        /// Create a <c>RadioButton</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.RadioButton(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>RadioButton</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>RadioButton</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.RadioButton FromPath(string path)
        {
            return new Ranorex.RadioButton(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>RadioButton</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.RadioButton(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>RadioButton</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>RadioButton</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.RadioButton FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.RadioButton(element);
        }
    }
}
#pragma warning restore
