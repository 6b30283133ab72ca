using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>Text</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class Text : Ranorex.Adapter {
        /// <exclude />
        protected Text()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>Text</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public Text(Ranorex.Core.Element element)
            : base(element) {
        }

        /// <summary>
        /// This property gets the attribute value 'Caption' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual string Caption {
            get {
                return GetAttributeValue<string>("caption");
            }
        }

        /// <summary>
        /// This property gets the attribute value 'SelectionLength' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual int SelectionLength {
            get {
                return GetAttributeValue<int>("selectionlength");
            }
        }

        /// <summary>
        /// This property gets the attribute value 'SelectionStart' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual int SelectionStart {
            get {
                return GetAttributeValue<int>("selectionstart");
            }
        }

        /// <summary>
        /// This property gets the attribute value 'SelectionText' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual string SelectionText {
            get {
                return GetAttributeValue<string>("selectiontext");
            }
        }

        /// <summary>
        /// This property gets the attribute value 'Text' associated with this element.
        /// </summary>
        /// <value></value>
        [OriginalDisplayNameAttribute("Text")]
        public virtual string TextValue {
            get {
                return GetAttributeValue<string>("text");
            }
            set {
                Element.SetAttributeValue("text", value);
            }
        }

        /// <summary>
        /// This property gets the attribute value 'TextColor' associated with this element.
        /// </summary>
        /// <value></value>
        [OriginalDisplayNameAttribute("TextColor")]
        public virtual string TextColor {
            get {
                return GetAttributeValue<string>("textcolor");
            }
            set {
                Element.SetAttributeValue("textcolor", value);
            }
        }

        /// <summary>
        /// This property gets the attribute value 'BackgroundColor' associated with this element.
        /// </summary>
        /// <value></value>
        [OriginalDisplayNameAttribute("BackgroundColor")]
        public virtual string BackgroundColor {
            get {
                return GetAttributeValue<string>("backgroundcolor");
            }
            set {
                Element.SetAttributeValue("backgroundcolor", value);
            }
        }

        #region Select(int start, int length)
        /// <summary>
        /// Invokes the action 'Select' on this element.
        /// </summary>
        public virtual void Select(int start, int length) {
            Element.InvokeAction("select", start, length);
        }
        #endregion

        /// <summary>
        /// Text role. 
        /// </summary>
        /// <value>
        /// Text role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "text" }; }
        }

        /// <summary>
        /// Create a <c>Text</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.Text(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>Text</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>Text</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.Text FromPath(string path)
        {
            return new Ranorex.Text(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>Text</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.Text(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>Text</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>Text</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.Text FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.Text(element);
        }
    }
}
#pragma warning restore
