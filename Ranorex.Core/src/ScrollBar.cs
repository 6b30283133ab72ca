using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>ScrollBar</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class ScrollBar : Ranorex.Adapter {
        #region PageUp
        /// <summary>
        /// Returns the child element that has the property <c>Text="PageUp"</c>.
        /// </summary>
        public Ranorex.Button PageUp
        {
            get
            {
                return FindSingle<Ranorex.Button>(RxPath.Parse("./button[@text='PageUp']"));
            }
        }
        #endregion

        #region PageDown
        /// <summary>
        /// Returns the child element that has the property <c>Text="PageDown"</c>.
        /// </summary>
        public Ranorex.Button PageDown
        {
            get
            {
                return FindSingle<Ranorex.Button>(RxPath.Parse("./button[@text='PageDown']"));
            }
        }
        #endregion

        #region Up
        /// <summary>
        /// Returns the child element that has the property <c>Text="Up"</c>.
        /// </summary>
        public Ranorex.Button Up
        {
            get
            {
                return FindSingle<Ranorex.Button>(RxPath.Parse("./button[@text='Up']"));
            }
        }
        #endregion

        #region Down
        /// <summary>
        /// Returns the child element that has the property <c>Text="Down"</c>.
        /// </summary>
        public Ranorex.Button Down
        {
            get
            {
                return FindSingle<Ranorex.Button>(RxPath.Parse("./button[@text='Down']"));
            }
        }
        #endregion

        #region PageLeft
        /// <summary>
        /// Returns the child element that has the property <c>Text="PageLeft"</c>.
        /// </summary>
        public Ranorex.Button PageLeft
        {
            get
            {
                return FindSingle<Ranorex.Button>(RxPath.Parse("./button[@text='PageLeft']"));
            }
        }
        #endregion

        #region Left
        /// <summary>
        /// Returns the child element that has the property <c>Text="Left"</c>.
        /// </summary>
        public Ranorex.Button Left
        {
            get
            {
                return FindSingle<Ranorex.Button>(RxPath.Parse("./button[@text='Left']"));
            }
        }
        #endregion

        #region Right
        /// <summary>
        /// Returns the child element that has the property <c>Text="Right"</c>.
        /// </summary>
        public Ranorex.Button Right
        {
            get
            {
                return FindSingle<Ranorex.Button>(RxPath.Parse("./button[@text='Right']"));
            }
        }
        #endregion

        #region PageRight
        /// <summary>
        /// Returns the child element that has the property <c>Text="PageRight"</c>.
        /// </summary>
        public Ranorex.Button PageRight
        {
            get
            {
                return FindSingle<Ranorex.Button>(RxPath.Parse("./button[@text='PageRight']"));
            }
        }
        #endregion

        #region Thumb
        /// <summary>
        /// Returns the child element that has the role Indicator
        /// </summary>
        public Ranorex.Indicator Thumb
        {
            get
            {
                return FindSingle<Ranorex.Indicator>(RxPath.Parse("./indicator"));
            }
        }
        #endregion

        /// <exclude />
        protected ScrollBar()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>ScrollBar</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public ScrollBar(Ranorex.Core.Element element)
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
        /// This property gets the attribute value 'PageSize' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual double PageSize {
            get {
                return GetAttributeValue<double>("pagesize");
            }
        }

        /// <summary>
        /// This property gets the attribute value 'Style' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual Core.Role.ScrollBarStyle Style {
            get {
                return GetAttributeValue<Core.Role.ScrollBarStyle>("style");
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
        /// ScrollBar role. 
        /// </summary>
        /// <value>
        /// ScrollBar role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "scrollbar" }; }
        }

        /// <summary>
        /// Create a <c>ScrollBar</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.ScrollBar(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>ScrollBar</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>ScrollBar</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.ScrollBar FromPath(string path)
        {
            return new Ranorex.ScrollBar(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>ScrollBar</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.ScrollBar(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>ScrollBar</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>ScrollBar</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.ScrollBar FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.ScrollBar(element);
        }
    }
}
#pragma warning restore
