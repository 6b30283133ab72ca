using Ranorex.Core;
using System;
using System.Drawing;

namespace Ranorex
{
	/// <summary>
	/// Represents a Button control
	/// </summary>
	public class Button : Adapter
	{
		/// <summary>
		/// Protected default constructor for derived repolib classes.
		/// </summary>
		protected Button()
		{
		}
		/// <summary>
		/// Constructor for automation adapter.
		/// </summary>
		/// <remarks>Meant for internal use only.</remarks>
		/// <param name="element">Actual (flavor) element.</param>																													
		public Button(Core.Element element)
			: base(element)
		{
		}

		/// <summary>Indicates whether the button is pressed or not.</summary>
		public virtual bool Pressed
		{
			get
			{
				return GetAttributeValue<bool>("pressed");
			}
		}
		/// <summary>Gets the text of the button</summary>
		public virtual string Text
		{
			get
			{
				return GetAttributeValue<string>("text");
			}
		}

		/// <summary>
		/// Presses the button
		/// </summary>
		public virtual void Press()
		{
			Element.InvokeAction("press");
		}
		
		/// <summary>Gets the required capabilities a Button has to have.</summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "button" }; }
		}



		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		public static implicit operator Button(string path)
		{
			return FromPath(path);
		}
		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		/// <returns>Created object.</returns>
		public static Button FromPath(string path)
		{
			return new Button(Core.Element.FromPath(path));
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		public static implicit operator Button(Core.Element element)
		{
			return FromElement(element);
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		/// <returns>Created object.</returns>
		public static Button FromElement(Core.Element element)
		{
			return new Button(element);
		}
	}

	/// <summary>
	/// Represents a cell.
	/// </summary>
	public class Cell : Adapter
    {
		/// <summary>
		/// Protected default constructor for derived repolib classes.
		/// </summary>
		protected Cell()
		{
		}
		/// <summary>
		/// Constructor for automation adapter.
		/// </summary>
		/// <remarks>Meant for internal use only.</remarks>
		/// <param name="element">Actual (flavor) element.</param>																													
		public Cell(Core.Element element)
			: base(element)
		{
		}

		/// <summary>Gets the column index of the cell.</summary>
		public virtual int ColumnIndex
		{
			get
			{
				return GetAttributeValue<int>("columnindex");
			}
		}
		/// <summary>Gets the cell content as image.</summary>
		public virtual System.Drawing.Image Image
		{
			get
			{
				return GetAttributeValue<System.Drawing.Image>("image");
			}
		}
		/// <summary>Indicates whether the cell is a header or a normal cell.</summary>
		public virtual bool IsHeader
		{
			get
			{
				return GetAttributeValue<bool>("isheader");
			}
		}

		/// <summary>Gets the row index of the cell.</summary>
		public virtual int RowIndex
		{
			get
			{
				return GetAttributeValue<int>("rowindex");
			}
		}

		/// <summary>Indicates whether the cell is currently selected or not.</summary>
		public virtual bool Selected
		{
			get
			{
				return GetAttributeValue<bool>("selected");
			}
			set
			{
				Element.SetAttributeValue("selected", value);
			}
		}
		/// <summary>Gets the text value of the cell.</summary>
		public virtual string Text
		{
			get
			{
				return GetAttributeValue<string>("text");
			}
		}

		/// <summary>
		/// Selects the cell.
		/// </summary>
		public virtual void Select()
		{
			Element.InvokeAction("select");
		}
		
		/// <summary>Gets the required capabilities a Cell has to have.</summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "cell" }; }
		}



		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		public static implicit operator Cell(string path)
		{
			return FromPath(path);
		}
		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		/// <returns>Created object.</returns>
		public static Cell FromPath(string path)
		{
			return new Cell(Core.Element.FromPath(path));
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		public static implicit operator Cell(Core.Element element)
		{
			return FromElement(element);
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		/// <returns>Created object.</returns>
		public static Cell FromElement(Core.Element element)
		{
			return new Cell(element);
		}
	}

	/// <summary>
	/// Represents a checkable adapter
	/// </summary>
	public class Checkable : Adapter
	{
		/// <summary>
		/// Protected default constructor for derived repolib classes.
		/// </summary>
		protected Checkable()
		{
		}
		/// <summary>
		/// Constructor for automation adapter.
		/// </summary>
		/// <remarks>Meant for internal use only.</remarks>
		/// <param name="element">Actual (flavor) element.</param>																													
		public Checkable(Core.Element element)
			: base(element)
		{
		}

		/// <summary>Checks and/or unchecks a checkable item (such as check boxes or menu item checkboxes)</summary>
		public virtual bool Checked
		{
			get
			{
				return GetAttributeValue<bool>("checked");
			}
			set
			{
				Element.SetAttributeValue("checked", value);
			}
		}
		
		/// <summary>Gets the required capabilities a Checkable has to have.</summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "checkable" }; }
		}



		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		public static implicit operator Checkable(string path)
		{
			return FromPath(path);
		}
		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		/// <returns>Created object.</returns>
		public static Checkable FromPath(string path)
		{
			return new Checkable(Core.Element.FromPath(path));
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		public static implicit operator Checkable(Core.Element element)
		{
			return FromElement(element);
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		/// <returns>Created object.</returns>
		public static Checkable FromElement(Core.Element element)
		{
			return new Checkable(element);
		}
	}

	/// <summary>
	/// Represents a CheckBox control
	/// </summary>
	public class CheckBox : Adapter
    {
		/// <summary>
		/// Checks the check box.
		/// </summary>
		public virtual void Check()
		{
			if (!Checked)
                {
                if (Element.FlavorElement.FlavorName.Equals("Mobile", StringComparison.OrdinalIgnoreCase))
                    {
                    Element.InvokeAction("press");
                    }
                Checked=true;
                    }
        }
        /// <summary>
        /// Unchecks the check box.
        /// </summary>
        public virtual void Uncheck()
		{
			if (Checked)
                {
                if (Element.FlavorElement.FlavorName.Equals("Mobile", StringComparison.OrdinalIgnoreCase))
                    {
                    Element.InvokeAction("press");
                    }
                Checked=false;
                    }
        }
		/// <summary>
		/// Protected default constructor for derived repolib classes.
		/// </summary>
		protected CheckBox()
		{
		}
		/// <summary>
		/// Constructor for automation adapter.
		/// </summary>
		/// <remarks>Meant for internal use only.</remarks>
		/// <param name="element">Actual (flavor) element.</param>																													
		public CheckBox(Core.Element element)
			: base(element)
		{
		}

		/// <summary>Checks and/or unchecks a check box</summary>
		public virtual bool Checked
		{
			get
			{
				return GetAttributeValue<bool>("checked");
			}
			set
			{
				Element.SetAttributeValue("checked", value);
			}
		}
		/// <summary>Indicates whether the check box is checked, unchecked or indeterminate.</summary>
		public virtual System.Windows.Forms.CheckState CheckState
		{
			get
			{
				return GetAttributeValue<System.Windows.Forms.CheckState>("checkstate");
			}
			set
			{
				Element.SetAttributeValue("checkstate", value);
			}
		}
		/// <summary>Gets the text content of the CheckBox.</summary>
		public virtual string Text
		{
			get
			{
				return GetAttributeValue<string>("text");
			}
		}
		
		/// <summary>Gets the required capabilities a CheckBox has to have.</summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "checkbox" }; }
		}



		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		public static implicit operator CheckBox(string path)
		{
			return FromPath(path);
		}
		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		/// <returns>Created object.</returns>
		public static CheckBox FromPath(string path)
		{
			return new CheckBox(Core.Element.FromPath(path));
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		public static implicit operator CheckBox(Core.Element element)
		{
			return FromElement(element);
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		/// <returns>Created object.</returns>
		public static CheckBox FromElement(Core.Element element)
		{
			return new CheckBox(element);
		}
	}

	/// <summary>
	/// Represents a column.
	/// </summary>
	public class Column : Adapter
    {
		/// <summary>Gets all <see cref="Cells"/> within the column.</summary>
		public System.Collections.Generic.IList<Cell> Cells
		{
			get
			{
				return this.FindChildren<Cell>();
			}
		}

		/// <summary>
		/// Protected default constructor for derived repolib classes.
		/// </summary>
		protected Column()
		{
		}
		/// <summary>
		/// Constructor for automation adapter.
		/// </summary>
		/// <remarks>Meant for internal use only.</remarks>
		/// <param name="element">Actual (flavor) element.</param>																													
		public Column(Core.Element element)
			: base(element)
		{
		}

		/// <summary>Gets the index of the column.</summary>
		public virtual int Index
		{
			get
			{
				return GetAttributeValue<int>("index");
			}
		}

		/// <summary>Indicates whether the column is currently selected or not.</summary>
		public virtual bool Selected
		{
			get
			{
				return GetAttributeValue<bool>("selected");
			}
			set
			{
				Element.SetAttributeValue("selected", value);
			}
		}
		/// <summary>Gets the text of the column.</summary>
		public virtual string Text
		{
			get
			{
				return GetAttributeValue<string>("text");
			}
		}

		/// <summary>
		/// Selects the column.
		/// </summary>
		public virtual void Select()
		{
			Element.InvokeAction("select");
		}
		
		/// <summary>Gets the required capabilities a Column has to have.</summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "column" }; }
		}



		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		public static implicit operator Column(string path)
		{
			return FromPath(path);
		}
		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		/// <returns>Created object.</returns>
		public static Column FromPath(string path)
		{
			return new Column(Core.Element.FromPath(path));
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		public static implicit operator Column(Core.Element element)
		{
			return FromElement(element);
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		/// <returns>Created object.</returns>
		public static Column FromElement(Core.Element element)
		{
			return new Column(element);
		}
	}

	/// <summary>
	/// Represents a ComboBox control
	/// </summary>
	public class ComboBox : Adapter
    {
		/// <summary>Gets all items in the combo box</summary>
		public System.Collections.Generic.IList<ListItem> Items
		{
			get
			{
				return this.FindDescendants<ListItem>();
			}
		}

		/// <summary>Gets the currently selected <see cref="ListItem"/>.</summary>
		public ListItem SelectedItem
		{
			get
			{
				return Adapter.ListToSingleOrNull(Find<ListItem>(RxPath.Parse("./descendant::listitem[@selected='True']")));
			}
		}

		/// <summary>
		/// Protected default constructor for derived repolib classes.
		/// </summary>
		protected ComboBox()
		{
		}
		/// <summary>
		/// Constructor for automation adapter.
		/// </summary>
		/// <remarks>Meant for internal use only.</remarks>
		/// <param name="element">Actual (flavor) element.</param>																													
		public ComboBox(Core.Element element)
			: base(element)
		{
		}

		/// <summary>Indicates whether the drop down list of the combo box is visible or not.</summary>
		public virtual bool DropDownVisible
		{
			get
			{
				return GetAttributeValue<bool>("dropdownvisible");
			}
			set
			{
				Element.SetAttributeValue("dropdownvisible", value);
			}
		}
		/// <summary>Gets or sets the currently selected item index in the combo box.</summary>
		public virtual int SelectedItemIndex
		{
			get
			{
				return GetAttributeValue<int>("selecteditemindex");
			}
			set
			{
				Element.SetAttributeValue("selecteditemindex", value);
			}
		}
		/// <summary>Gets or sets the currently selected item text in the combo box.</summary>
		public virtual string SelectedItemText
		{
			get
			{
				return GetAttributeValue<string>("selecteditemtext");
			}
			set
			{
				Element.SetAttributeValue("selecteditemtext", value);
			}
		}
		/// <summary>Gets or sets the text content of the combo box.</summary>
		public virtual string Text
		{
			get
			{
				return GetAttributeValue<string>("text");
			}
			set
			{
				Element.SetAttributeValue("text", value);
			}
		}
		
		/// <summary>Gets the required capabilities a ComboBox has to have.</summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "combobox" }; }
		}



		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		public static implicit operator ComboBox(string path)
		{
			return FromPath(path);
		}
		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		/// <returns>Created object.</returns>
		public static ComboBox FromPath(string path)
		{
			return new ComboBox(Core.Element.FromPath(path));
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		public static implicit operator ComboBox(Core.Element element)
		{
			return FromElement(element);
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		/// <returns>Created object.</returns>
		public static ComboBox FromElement(Core.Element element)
		{
			return new ComboBox(element);
		}
	}

	/// <summary>
	/// Represents a container control.
	/// </summary>
	public class Container : Adapter
    {
		/// <summary>
		/// Protected default constructor for derived repolib classes.
		/// </summary>
		protected Container()
		{
		}
		/// <summary>
		/// Constructor for automation adapter.
		/// </summary>
		/// <remarks>Meant for internal use only.</remarks>
		/// <param name="element">Actual (flavor) element.</param>																													
		public Container(Core.Element element)
			: base(element)
		{
		}

		/// <summary>Gets the caption of the container.</summary>
		public virtual string Caption
		{
			get
			{
				return GetAttributeValue<string>("caption");
			}
		}
		/// <summary>Gets the type of the container.</summary>
		[OriginalDisplayName("ContainerType")]
		public virtual string Type
		{
			get
			{
				return GetAttributeValue<string>("containertype");
			}
		}
		
		/// <summary>Gets the required capabilities a Container has to have.</summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "container" }; }
		}



		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		public static implicit operator Container(string path)
		{
			return FromPath(path);
		}
		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		/// <returns>Created object.</returns>
		public static Container FromPath(string path)
		{
			return new Container(Core.Element.FromPath(path));
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		public static implicit operator Container(Core.Element element)
		{
			return FromElement(element);
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		/// <returns>Created object.</returns>
		public static Container FromElement(Core.Element element)
		{
			return new Container(element);
		}
	}

	/// <summary>
	/// Represents a context menu control
	/// </summary>
	public class ContextMenu : Adapter
    {
		/// <summary>Gets the current context menu.</summary>
		public static Ranorex.ContextMenu Current
		{
			get
			{
				return FromPath("/contextmenu");
			}
		}

		/// <summary>Gets a list of the current menu items.</summary>
		public System.Collections.Generic.IList<MenuItem> Items
		{
			get
			{
				return this.FindChildren<MenuItem>();
			}
		}
		/// <summary>Gets the <see cref="MenuItem"/> with the specified label.</summary>
		/// <param name="itemLabel">The label of an item to find</param>
		/// <returns>Returns a <see cref="MenuItem"/> with a label that matches the specified name.</returns>
		public MenuItem this[string itemLabel] { get { return this.FindDescendantByDefaultLabel<MenuItem>(itemLabel); } }
		
		/// <summary>
		/// Protected default constructor for derived repolib classes.
		/// </summary>
		protected ContextMenu()
		{
		}
		/// <summary>
		/// Constructor for automation adapter.
		/// </summary>
		/// <remarks>Meant for internal use only.</remarks>
		/// <param name="element">Actual (flavor) element.</param>																													
		public ContextMenu(Core.Element element)
			: base(element)
		{
		}

		/// <summary>Gets the required capabilities a ContextMenu has to have.</summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "contextmenu" }; }
		}



		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		public static implicit operator ContextMenu(string path)
		{
			return FromPath(path);
		}
		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		/// <returns>Created object.</returns>
		public static ContextMenu FromPath(string path)
		{
			return new ContextMenu(Core.Element.FromPath(path));
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		public static implicit operator ContextMenu(Core.Element element)
		{
			return FromElement(element);
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		/// <returns>Created object.</returns>
		public static ContextMenu FromElement(Core.Element element)
		{
			return new ContextMenu(element);
		}
	}

	/// <summary>
	/// Represents a dateTimePicker control.
	/// </summary>
	public class DateTime : Adapter
    {
		/// <summary>
		/// Protected default constructor for derived repolib classes.
		/// </summary>
		protected DateTime()
		{
		}
		/// <summary>
		/// Constructor for automation adapter.
		/// </summary>
		/// <remarks>Meant for internal use only.</remarks>
		/// <param name="element">Actual (flavor) element.</param>																													
		public DateTime(Core.Element element)
			: base(element)
		{
		}

		/// <summary>Gets or sets the date value of the dateTimePicker control.</summary>
		public virtual System.DateTime Value
		{
			get
			{
				return GetAttributeValue<System.DateTime>("value");
			}
			set
			{
				Element.SetAttributeValue("value", value);
			}
		}
		
		/// <summary>Gets the required capabilities a DateTime has to have.</summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "datetime" }; }
		}



		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		public static implicit operator DateTime(string path)
		{
			return FromPath(path);
		}
		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		/// <returns>Created object.</returns>
		public static DateTime FromPath(string path)
		{
			return new DateTime(Core.Element.FromPath(path));
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		public static implicit operator DateTime(Core.Element element)
		{
			return FromElement(element);
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		/// <returns>Created object.</returns>
		public static DateTime FromElement(Core.Element element)
		{
			return new DateTime(element);
		}
	}

	/// <summary>
	/// Represents a desktop control.
	/// </summary>
	public class Desktop : Adapter
    {
		/// <summary>
		/// Protected default constructor for derived repolib classes.
		/// </summary>
		protected Desktop()
		{
		}
		/// <summary>
		/// Constructor for automation adapter.
		/// </summary>
		/// <remarks>Meant for internal use only.</remarks>
		/// <param name="element">Actual (flavor) element.</param>																													
		public Desktop(Core.Element element)
			: base(element)
		{
		}

		/// <summary>Gets the required capabilities a Desktop has to have.</summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "desktop" }; }
		}



		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		public static implicit operator Desktop(string path)
		{
			return FromPath(path);
		}
		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		/// <returns>Created object.</returns>
		public static Desktop FromPath(string path)
		{
			return new Desktop(Core.Element.FromPath(path));
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		public static implicit operator Desktop(Core.Element element)
		{
			return FromElement(element);
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		/// <returns>Created object.</returns>
		public static Desktop FromElement(Core.Element element)
		{
			return new Desktop(element);
		}
	}

	/// <summary>
	/// Represents a form window.
	/// </summary>
	public class Form : Adapter
    {
		/// <summary>Maximizes the form.</summary>
		public void Maximize()
		{
			State = System.Windows.Forms.FormWindowState.Maximized;
		}
		/// <summary>Minimizes the form.</summary>
		public void Minimize()		
		{
			State = System.Windows.Forms.FormWindowState.Minimized;
		}
		/// <summary>Restores the form.</summary>
		public void Restore()
		{
			State = System.Windows.Forms.FormWindowState.Normal;
		}
		/// <summary>
		/// Protected default constructor for derived repolib classes.
		/// </summary>
		protected Form()
		{
		}
		/// <summary>
		/// Constructor for automation adapter.
		/// </summary>
		/// <remarks>Meant for internal use only.</remarks>
		/// <param name="element">Actual (flavor) element.</param>																													
		public Form(Core.Element element)
			: base(element)
		{
		}

		/// <summary>Gets a value indicating whether the form window is active or not.</summary>
		public virtual bool Active
		{
			get
			{
				return GetAttributeValue<bool>("active");
			}
		}
		/// <summary>Gets the application icon.</summary>
		public virtual System.Drawing.Icon AppIcon
		{
			get
			{
				return GetAttributeValue<System.Drawing.Icon>("appicon");
			}
		}
		/// <summary>Gets or sets the state of the form window.</summary>
		public virtual System.Windows.Forms.FormWindowState State
		{
			get
			{
				return GetAttributeValue<System.Windows.Forms.FormWindowState>("state");
			}
			set
			{
				Element.SetAttributeValue("state", value);
			}
		}
		/// <summary>Gets the title of the form window.</summary>
		public virtual string Title
		{
			get
			{
				return GetAttributeValue<string>("title");
			}
		}

		/// <summary>Activates the form window so that it becomes visible and the input focus is set to it.</summary>
		public virtual void Activate()
		{
			Element.InvokeAction("activate");
		}
		/// <summary>Closes the form.</summary>
		public virtual void Close()
		{
			Element.InvokeAction("close");
		}
		/// <summary>Moves the form to a specific location.</summary>
		public virtual void Move(int x, int y)
		{
			Element.InvokeAction("move", x, y);
		}
		/// <summary>Resizes the form window to fit the specified width and height.</summary>
		public virtual void Resize(int width, int height)
		{
			Element.InvokeAction("resize", width, height);
		}
		
		/// <summary>Gets the required capabilities a Form has to have.</summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "form" }; }
		}



		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		public static implicit operator Form(string path)
		{
			return FromPath(path);
		}
		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		/// <returns>Created object.</returns>
		public static Form FromPath(string path)
		{
			return new Form(Core.Element.FromPath(path));
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		public static implicit operator Form(Core.Element element)
		{
			return FromElement(element);
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		/// <returns>Created object.</returns>
		public static Form FromElement(Core.Element element)
		{
			return new Form(element);
		}
	}

	/// <summary>
	/// Represents a grip control.
	/// </summary>
	public class Grip : Adapter
    {
		/// <summary>
		/// Protected default constructor for derived repolib classes.
		/// </summary>
		protected Grip()
		{
		}
		/// <summary>
		/// Constructor for automation adapter.
		/// </summary>
		/// <remarks>Meant for internal use only.</remarks>
		/// <param name="element">Actual (flavor) element.</param>																													
		public Grip(Core.Element element)
			: base(element)
		{
		}
		
		/// <summary>Gets the required capabilities a Grip has to have.</summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "grip" }; }
		}



		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		public static implicit operator Grip(string path)
		{
			return FromPath(path);
		}
		/// <summary>
		/// Creates a new object from a <see cref="Path">repository path</see>.
		/// </summary>
		/// <param name="path">Repository path for repoitem.</param>
		/// <returns>Created object.</returns>
		public static Grip FromPath(string path)
		{
			return new Grip(Core.Element.FromPath(path));
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		public static implicit operator Grip(Core.Element element)
		{
			return FromElement(element);
		}
		/// <summary>
		/// Creates a new object for element <paramref name="element"/>.
		/// </summary>
		/// <param name="element">Standard element.</param>
		/// <returns>Created object.</returns>
		public static Grip FromElement(Core.Element element)
		{
			return new Grip(element);
		}
	}
}
