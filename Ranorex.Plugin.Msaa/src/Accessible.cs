using System.Windows.Forms;
using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Adapter for <see href="http://msdn.microsoft.com/en-us/library/system.windows.forms.accessible.aspx">Accessible</see>
	/// </summary>
	public class Accessible : Adapter
	{
		/// <summary>
		/// Initializes an instance of Accessible.
		/// <note type="important">This constructor is provided for technical reasons only!
		/// Use the type-specific FromXXX methods instead.</note>
		/// <note type="note">Use this static method in order to cast a Element to the Accessible
		/// type.</note>
		/// </summary>
		protected Accessible()
		{
		}

		/// <summary>
		/// Initializes an instance of Accessible from an existing
		///  <see cref="Element"/>.
		/// <note type="note">Use this constructor in order to cast a Element to the Accessible
		/// type.</note>
		/// </summary>
		/// <param name="element"></param>
		public Accessible(Element element)
			:
				base(element)
		{
		}

		/// <summary>
		/// Gets the string that describes the default
		/// action of the object. For example, a button that
		/// prints a document might have a default action
		/// of "Print."
		/// </summary>
		/// <value>Returns string.</value>
		[OriginalDisplayName("AccessibleDefaultAction")]
		public virtual string DefaultAction
		{
			// Attribute keys are the lowercase form of the display name given in
			// OriginalDisplayName; the getters below follow the same pairing, so renaming one side
			// alone breaks the lookup.
			get { return GetAttributeValue<string>("accessibledefaultaction"); }
		}

		/// <summary>
		/// Gets a description of the object’s visual appearance to the user.
		/// Screen readers announce this description.
		/// </summary>
		/// <value>Returns string.</value>
		[OriginalDisplayName("AccessibleDescription")]
		public virtual string Description
		{
			get { return GetAttributeValue<string>("accessibledescription"); }
		}

		/// <summary>
		/// Gets the help text of the object, which describes what the object
		/// does or how it is used.
		/// </summary>
		/// <value>Returns string.</value>
		[OriginalDisplayName("AccessibleHelp")]
		public virtual string Help
		{
			get { return GetAttributeValue<string>("accessiblehelp"); }
		}

		/// <summary>
		/// Gets a Help topic identifier and the path to the Help file
		/// associated with this accessible object.
		/// </summary>
		/// <value>Returns string.</value>
		[OriginalDisplayName("AccessibleHelpTopic")]
		public virtual string HelpTopic
		{
			get { return GetAttributeValue<string>("accessiblehelptopic"); }
		}

		/// <summary>
		/// Gets a description of the object's keyboard shortcut. Many objects
		/// have simple keyboard accelerators that you can use to quickly navigate the
		/// user interface.
		/// </summary>
		/// <value>Returns string.</value>
		[OriginalDisplayName("AccessibleKeyboardShortcut")]
		public virtual string KeyboardShortcut
		{
			get { return GetAttributeValue<string>("accessiblekeyboardshortcut"); }
		}

		/// <summary>
		/// Gets or sets the object's name, which is presented to client applications
		/// as the accessible object's name property.
		/// </summary>
		/// <value>Returns string.</value>
		[OriginalDisplayName("AccessibleName")]
		public virtual string Name
		{
			get { return GetAttributeValue<string>("accessiblename"); }
			// The write goes through the element rather than a cached field, so the next read of
			// Name fetches the value again from the accessible object.
			set { Element.SetAttributeValue("accessiblename", value); }
		}

		/// <summary>
		/// Gets the role of this accessible object.
		/// </summary>
		/// <value>Returns <see href="http://msdn.microsoft.com/en-us/library/system.windows.forms.accessiblerole.aspx">AccessibleRole</see>.</value>
		[OriginalDisplayName("AccessibleRole")]
		public virtual AccessibleRole Role
		{
			// The stored attribute is read straight as the WinForms AccessibleRole enum, so its
			// numeric values have to match that enum.
			get { return GetAttributeValue<AccessibleRole>("accessiblerole"); }
		}

		/// <summary>
		/// Gets the state of this accessible object.
		/// </summary>
		/// <value>Returns <see href="http://msdn.microsoft.com/en-us/library/system.windows.forms.accessiblestates.aspx">AccessibleStates</see>.</value>
		[OriginalDisplayName("AccessibleState")]
		public virtual AccessibleStates State
		{
			// AccessibleStates is a flags enum, so the returned value can combine several states
			// and should be tested with bitwise checks, not equality.
			get { return GetAttributeValue<AccessibleStates>("accessiblestate"); }
		}

		/// <summary>
		/// Gets a description of the value of an object.
		/// Not all objects have a value.
		/// </summary>
		/// <value>Returns string.</value>
		[OriginalDisplayName("AccessibleValue")]
		public virtual string Value
		{
			get { return GetAttributeValue<string>("accessiblevalue"); }
			// Like Name, Value is one of only two settable attributes on this adapter; every other
			// property here is read-only.
			set { Element.SetAttributeValue("accessiblevalue", value); }
		}
		
		/// <summary>
		/// Performs the object’s default action.
		/// For example, a button that opens a file
		/// would have a default action of Open.
		/// </summary>
		[OriginalDisplayName("AccessibleDoDefaultAction")]
		public virtual void DoDefaultAction()
		{
			// This runs the action on the target object itself and returns nothing, so success
			// shows only in the state that follows.
			Element.InvokeAction("accessibledodefaultaction");
		}

		/// <summary>
		/// A list of prerequisites for this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			// An element has to report the "accessible" capability before this adapter can wrap
			// it.
			get { return new string[] { "accessible" }; }
		}

		/// <summary>
		/// Implicitly creates a Accessible from a path string.
		/// <note type="info">See <see cref="Element.FromPath(string)"/> for a description of the path grammar.</note>
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static implicit operator Accessible(string path)
		{
			// Lets a path string be assigned straight to an Accessible variable, so resolving the
			// path happens at the point of assignment.
			return FromPath(path);
		}

		/// <summary>
		/// Creates a Accessible instance from a path string.
		/// <note type="info">See <see cref="Element.FromPath(string)"/> for a description of the path grammar.</note>
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static Accessible FromPath(string path)
		{
			// Resolves the path first and then wraps the element it finds; any failure to resolve
			// comes from Element.FromPath.
			return new Accessible(Element.FromPath(path));
		}

		/// <summary>
		/// Creates a Accessible instance from a Element.
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public static implicit operator Accessible(Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a Accessible instance from a Element.
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public static Accessible FromElement(Element element)
		{
			return new Accessible(element);
		}
	}
}
