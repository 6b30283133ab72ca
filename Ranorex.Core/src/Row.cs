using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>Row</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class Row : Ranorex.Adapter {
        #region Cells
        /// <summary>
        /// Returns all child elements that have the role Cell
        /// </summary>
        public IList<Ranorex.Cell> Cells
        {
            get
            {
                return FindChildren<Ranorex.Cell>();
            }
        }
        #endregion

        /// <exclude />
        protected Row()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>Row</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public Row(Ranorex.Core.Element element)
            : base(element) {
        }

        /// <summary>
        /// This property gets the attribute value 'Index' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual int Index {
            get {
                return GetAttributeValue<int>("index");
            }
        }

        /// <summary>
        /// This property gets the attribute value 'Selected' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual bool Selected {
            get {
                return GetAttributeValue<bool>("selected");
            }
            set {
                Element.SetAttributeValue("selected", value);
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
        /// Row role. 
        /// </summary>
        /// <value>
        /// Row role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "row" }; }
        }

        /// <summary>
        /// Create a <c>Row</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.Row(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>Row</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>Row</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.Row FromPath(string path)
        {
            return new Ranorex.Row(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>Row</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.Row(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>Row</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>Row</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.Row FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.Row(element);
        }
    }
}
#pragma warning restore
