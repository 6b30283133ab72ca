using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>Table</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class Table : Ranorex.Adapter {
        #region Rows
        /// <summary>
        /// Returns all child elements that have the role Row
        /// </summary>
        public IList<Ranorex.Row> Rows
        {
            get
            {
                return FindChildren<Ranorex.Row>();
            }
        }
        #endregion

        #region SelectedRows
        /// <summary>
        /// Returns all child elements whose property Selected=True
        /// </summary>
        public IList<Ranorex.Row> SelectedRows
        {
            get
            {
                return Find<Ranorex.Row>(Core.RxPath.Parse("./row[@selected='True']"));
            }
        }
        #endregion

        #region Columns
        /// <summary>
        /// Returns all child elements that have the role Column
        /// </summary>
        public IList<Ranorex.Column> Columns
        {
            get
            {
                return FindChildren<Ranorex.Column>();
            }
        }
        #endregion

        #region SelectedColumns
        /// <summary>
        /// Returns all child elements whose property Selected=True
        /// </summary>
        public IList<Ranorex.Column> SelectedColumns
        {
            get
            {
                return Find<Ranorex.Column>(Core.RxPath.Parse("./column[@selected='True']"));
            }
        }
        #endregion

        /// <exclude />
        protected Table()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>Table</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public Table(Ranorex.Core.Element element)
            : base(element) {
        }

        /// <summary>
        /// Table role. 
        /// </summary>
        /// <value>
        /// Table role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "table" }; }
        }

        /// <summary>
        /// Create a <c>Table</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.Table(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>Table</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>Table</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.Table FromPath(string path)
        {
            return new Ranorex.Table(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>Table</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.Table(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>Table</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>Table</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.Table FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.Table(element);
        }
    }
}
#pragma warning restore
