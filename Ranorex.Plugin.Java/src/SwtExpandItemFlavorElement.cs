/*
 * Represents the header of one item in an SWT ExpandBar, addressed by its index in the bar. Its
 * rectangle is derived from the bar's child control at the same index: the header sits directly
 * above that control and is as tall as the item's header height. Selecting the element, or making
 * it visible, calls setSelection on the bar with the index. "selected" reports whether the item is
 * expanded. Failures of remote calls become an empty rectangle or false, or are ignored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element for SWT.ExpandItem
	/// </summary>
	public class SwtExpandItemFlavorElement : JavaBaseFlavorElement
	{
		/// <summary>
		/// This position in the bar is used for getItem, for the getChildren array and for
		/// setSelection alike, so all three must agree on the same order.
		/// </summary>
		readonly private int index;

		/// <summary>
		/// Constructor.  Is used when building the list of elements
		/// This holds info about how to get to this.
		/// </summary>
		internal SwtExpandItemFlavorElement(JavaObjectWrapper jow, string[] clazzes, FlavorElement containerFlavorElement, FlavorElement rootContainerFlavorElement, int index)
			: base(jow.WithLineage(clazzes), containerFlavorElement, rootContainerFlavorElement)
		{
			this.index = index;
		}

		/// <inheritdoc />
		override public Rectangle ElementRectangle
		{
			get
			{
				try
				{
					// Any failure, including a container that is not an SWT element, gives
					// Rectangle.Empty.
					return CalcItemRect();
				}
				catch (Exception)
				{
					return Rectangle.Empty;
				}
			}
		}

		/// <inheritdoc />
		override public bool IsClientRectangle
		{
			get { return false; }
		}
		
		/// <inheritdoc />
		override public bool Enabled
		{
			get
			{
				return true; // no info on the java side
			}
		}

		/// <inheritdoc />
		override public bool HasFocus
		{
			get { return false; }
		}

		/// <inheritdoc />
		override public bool Valid
		{
			get
			{
				try
				{
					// The special property call returns an array; its first entry holds the
					// validity flag, and any failure counts as invalid.
					return (bool)jow.InvokeGetSpecialProperty("valid")[0];
				}
				catch( Exception )
				{
					return false;
				}
			}
		}

		/// <inheritdoc />
		override public bool Visible
		{
			get
			{
				try
				{
					Rectangle rect = CalcItemRect();
					// Rectangle.IsEmpty is true only when X, Y, Width and Height are all zero, so
					// any computed rectangle with a nonzero position counts as visible.
					return !rect.IsEmpty; // no info on the java side
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <inheritdoc />
		override public bool ForceGeometricSearchAll
		{
		  	get { return false; }
		}
		
		/// <inheritdoc />
		override public void GetElementCapabilities( Element parent, out Role role, out string[] capabilities, out string preferredCap )
		{
			// Headers are reported with the title bar role and the "javaelement" capability, which
			// GetAttributeValue checks before answering "name".
			role = Role.TitleBar;
			capabilities = new string[] { "javaelement" };
			preferredCap = null;
		}

		/// <inheritdoc />
		override public bool EnsureVisible()
		{
			// methods for the component itself to get it shown on the java side
			try
			{
				// Returns true whenever setSelection did not throw; the resulting state is not
				// checked.
				SelectTabByIndex();
				return true;
			}
			catch( Exception )
			{
				return false;
			}
		}

		/// <inheritdoc />
		override public void Focus()
		{
			try
			{
				jow.InvokeSpecial("focus");
			}
			catch( Exception )
			{
				// not ready for all components
			}
		}

		/// <inheritdoc />
		override public object GetAttributeValue(Element element, string name)
		{
			if (name == "title")
			{
				return jow.Invoke<string>("getText");
			}
			else if (name == "index")
			{
				return index;
			}
			else if (name == "selected")
			{
				// Selected means this item is expanded.
				return jow.Invoke<bool>("getExpanded");
			}
			else if (name == "image")
			{
				return null; // missing 
			}
			else if (element.HasCapability( "javaelement" ) && name == "name")
			{
				// A null name falls through to the base implementation.
				var ans = jow.InvokeGetStringProperty("name");
				if (ans != null)
					return ans;
			}
			return base.GetAttributeValue(element, name);
		}

		/// <inheritdoc />
		override public object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "select")
			{
				SelectTabByIndex();
				return null;
			}
			else
			{
				return base.InvokeAction(element, name, args);
			}
		}

		/// <inheritdoc />
		override public LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			// Reports no children at the point and asks for a full search instead.
			refineMode = FindRefineMode.SearchAll;
			return new LinkedList<FlavorElement>();
		}

		private Rectangle CalcItemRect()
		{
			// The container is cast to SwtFlavorElement; if the cast fails, the callers' catch
			// blocks turn the exception into an empty rectangle or false.
			JavaObjectWrapper jowChildren = ((SwtFlavorElement)containerFlavorElement).jow.Invoke<JavaObjectWrapper>("getChildren");
			JavaObjectWrapper expandChildJow = jowChildren.GetArrayItem<JavaObjectWrapper>(index);
			var expandBarItemJow = ((SwtFlavorElement)containerFlavorElement).jow.Invoke<JavaObjectWrapper>("getItem", index);
			int headerHeight = expandBarItemJow.Invoke<int>("getHeaderHeight");

			// Example: a control at (10,100,200,50) with header height 24 gives a header at
			// (10,76,200,24).
			Rectangle rect = SwtFlavorElement.CalcControlRect(expandChildJow);
			rect.Y = rect.Y - headerHeight;
			rect.Height = headerHeight;
			return rect;
		}
		
		private void SelectTabByIndex()
		{
			((SwtFlavorElement)containerFlavorElement).jow.InvokeMethod("setSelection", index);
		}
	}
}
