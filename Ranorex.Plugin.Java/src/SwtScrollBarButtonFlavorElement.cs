/*
 * Represents the up/left or down/right arrow button at one end of an SWT scroll bar. It holds no
 * Java object of its own: enablement, validity and visibility are taken from the parent scroll bar
 * element. Its rectangle is a square cut from the scroll bar's rectangle at the start or end along
 * the bar's orientation, which comes from the bar's IsHorz flag. Labels likewise depend on that
 * orientation.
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
	public class SwtScrollBarButtonFlavorElement : FlavorElement
	{
		private readonly SwtScrollBarFlavorElement scrollBar;
		/// <summary>
		/// UP or DOWN; for any other value the text is null and the rectangle is the whole scroll
		/// bar.
		/// </summary>
		private readonly int buttonType;
		private const int UP = 0;
		private const int DOWN = 1;

		internal SwtScrollBarButtonFlavorElement(SwtScrollBarFlavorElement scrollBar, int buttonType)
			: base("java")
		{
			this.scrollBar = scrollBar;
			this.buttonType = buttonType;
		}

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

		public override bool Enabled
		{
			get
			{
				return this.scrollBar.Enabled;
			}
		}

		public override bool HasFocus { get { return false; } }

		public override bool Valid
		{
			get
			{
				try
				{
					return scrollBar.Valid;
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
					return scrollBar.Visible;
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
			role = Role.Button;
			capabilities = new string[] { "javaelement" };
			preferredCap = null;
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

		}

		public override object GetAttributeValue(Element element, string name)
		{
			// The label follows the orientation: UP on a horizontal bar reads "Left", DOWN reads
			// "Right".
			if (name == "text")
			{
				if (buttonType == UP)
				{
					if (scrollBar.IsHorz)
					{
						return ("Left");
					}
					else
					{
						return ("Up");
					}
				}
				else if (buttonType == DOWN)
				{
					if (scrollBar.IsHorz)
					{
						return ("Right");
					}
					else
					{
						return ("Down");
					}
				}
			}
			else if (name == "pressed")
			{
				return (false);
			}
			return null;
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			throw new NotImplementedException();
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			throw new NotImplementedException();
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.SearchHierarchy;
			return new LinkedList<FlavorElement>();
		}

		#endregion

		protected override object[] GetRuntimeTokenValues()
		{
			// The button type keeps the two buttons of the same scroll bar apart in the token.
			return new object[] { "sbbutton", scrollBar.jow.ObjectId, buttonType };
		}

		private Rectangle CalcItemRect()
		{
			// Starts from the scroll bar's full screen rectangle and trims it to a square whose
			// side equals the bar's thickness.
			var compRect = this.scrollBar.ElementRectangle;

			if (buttonType == UP)
			{
				if (scrollBar.IsHorz)
				{
					// The up/left button keeps the origin and takes the thickness as its length.
					compRect.Width = compRect.Height;
				}
				else
				{
					compRect.Height = compRect.Width;
				}
			}
			else if (buttonType == DOWN)
			{
				if (scrollBar.IsHorz)
				{
					// Example: a horizontal bar 200 wide and 16 high at X=10 gives offset 184, so
					// the button sits at X=194 with width 16.
					var offset = compRect.Width - compRect.Height;
					compRect.X = compRect.X + offset;
					compRect.Width = compRect.Height;
				}
				else
				{
					// Vertical case: the button is moved to the bottom end, its height set to the
					// bar's width.
					var offset = compRect.Height - compRect.Width;
					compRect.Y = compRect.Y + offset;
					compRect.Height = compRect.Width;
				}
			}
			return compRect;
		}
	}
}
