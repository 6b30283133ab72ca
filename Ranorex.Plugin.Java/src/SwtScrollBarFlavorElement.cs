/*
 * Wraps an SWT ScrollBar's Java object as a scroll bar element placed along the bottom or right
 * edge of its container's client screen rectangle. Orientation is read from the SWT style bits
 * only inside GetElementCapabilities and cached in isHorz. IsHorz, the style attribute, the
 * geometry and the child buttons' layout therefore read vertical until that method has run.
 * Numeric attributes are the Java int values converted to double, and unhandled names go to the
 * base class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Plugin;

namespace Ranorex.Plugin
{
	public class SwtScrollBarFlavorElement : JavaBaseFlavorElement
	{
		/// <summary>
		/// Set only by GetElementCapabilities; false until then.
		/// </summary>
		private bool isHorz = false;

		internal SwtScrollBarFlavorElement(JavaObjectWrapper jow, String[] clazzes, FlavorElement containerFlavorElement)
			: base(jow.WithLineage(clazzes), containerFlavorElement, containerFlavorElement)
		{
		}

		public bool IsHorz { get { return isHorz; } }

		#region FlavorElement Members

		public override Rectangle ElementRectangle
		{
			get
			{
				try
				{
					return CalcItemRect();
				}
				catch (Exception)
				{
					return Rectangle.Empty;
				}
			}
		}

		public override bool IsClientRectangle { get { return false; } }

		public override bool Enabled { get { return true; } }

		public override bool HasFocus { get { return false; } }

		public override bool Valid
		{
			get
			{
				try
				{
					// Reads the first value of the special "valid" property as a bool; any
					// failure, including a bad cast, reports false.
					return (bool)jow.InvokeGetSpecialProperty("valid")[0];
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		public override bool Visible
		{
			get
			{
				try
				{
					return jow.Invoke<bool>("isVisible");
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		public override bool ForceGeometricSearchAll { get { return false; } }

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.ScrollBar;
			capabilities = new string[] { "javaelement" };
			preferredCap = null;

			int style = jow.Invoke<int>("getStyle");
			// Any set HORIZONTAL bit marks the bar horizontal; everything else is treated as
			// vertical.
			isHorz = ((style & SWT.HORIZONTAL) > 0) ? true : false;
		}

		public override bool EnsureVisible()
		{
			try
			{
				return true;
			}
			catch (Exception e)
			{
				return false;
			}
		}

		public override void Focus()
		{
			try
			{
				jow.InvokeSpecial("focus");
			}
			catch (Exception)
			{
			}
		}

		public override object GetAttributeValue(Element element, string name)
		{
			if (name == "value")
			{
				// The int is boxed as double, so callers receive a double for value, minvalue,
				// maxvalue and pagesize.
				return ((double)jow.Invoke<int>("getSelection"));
			}
			else if (name == "minvalue")
			{
				return ((double)jow.Invoke<int>("getMinimum"));
			}
			else if (name == "maxvalue")
			{
				return ((double)jow.Invoke<int>("getMaximum"));
			}
			else if (name == "pagesize")
			{
				return ((double)jow.Invoke<int>("getPageIncrement"));
			}
			else if (name == "style")
			{
				return isHorz ? Role.ScrollBarStyle.Horizontal : Role.ScrollBarStyle.Vertical;
			}
			else if (element.HasCapability("javaelement") && name == "name")
			{
				string resultName = jow.InvokeGetStringProperty("name");
				if (resultName != null)
					return resultName;
			}
			return base.GetAttributeValue(element, name);
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			return base.InvokeAction(element, name, args);
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.SearchHierarchy;
			return new LinkedList<FlavorElement>();
		}

		#endregion

		private Rectangle CalcItemRect()
		{
			// The container must be an SwtFlavorElement; otherwise the cast throws and
			// ElementRectangle returns empty.
			var compRect = ((SwtFlavorElement)containerFlavorElement).ClientScreenRectangle;
			// The size object's x field is the bar's width and its y field its height.
			var size = this.jow.Invoke<JavaObjectWrapper>("getSize");
			int x = (int)size.InvokeGetField("x");
			int y = (int)size.InvokeGetField("y");

			if (isHorz)
			{
				compRect.Width = x;

				// Example: client rect at (100,50) sized 300x200 with size x=300, y=15 gives Y =
				// 250 - 15 = 235 and height 15, a strip along the bottom edge.
				compRect.Y = compRect.Bottom - y;
				compRect.X = compRect.X;
				compRect.Height = y;
			}
			else
			{
				compRect.Height = y;
				// Vertical bars sit against the right edge: X is the right edge minus the bar's
				// width.
				compRect.X = compRect.Right - x;
				compRect.Y = compRect.Y;
				compRect.Width = x;
			}
			return compRect;
		}
	}
}
