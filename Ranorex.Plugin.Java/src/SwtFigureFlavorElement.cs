/*
 * Represents a draw2d figure drawn inside an SWT FigureCanvas. Each element keeps the canvas and
 * its parent figure element. Screen bounds are the figure's own bounds, scaled and shifted by
 * every ancestor that has its own coordinate system, then moved by the screen location of the
 * canvas client area. The role comes from the first lineage class found in a static class-to-role
 * map. For text figures, only "caption" reads real data; the other text attributes return null or
 * 0. "select" does nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element to a internal SWT ControlPeer
	/// </summary>
	public class SwtFigureFlavorElement : JavaBaseFlavorElement
	{
		private readonly SwtFlavorElement canvas;
		private readonly SwtFigureFlavorElement parentNode;
		private readonly bool hasCoords;
		/// <summary>
		/// Shared by all instances and filled once by the static constructor; afterwards it is only
		/// read.
		/// </summary>
		private static readonly Dictionary<string, Role> classRoleMap;

		static SwtFigureFlavorElement()
		{
			classRoleMap = new Dictionary<string, Role>();
			// http://help.eclipse.org/juno/index.jsp?topic=%2Forg.eclipse.draw2d.doc.isv%2Fguide%2Fdraw2d_figures.htm
			// no information in description about form of text whether it's i.e. html text
			SetupRoleMap();
		}

		private static void SetupRoleMap()
		{
			classRoleMap["org.eclipse.draw2d.text.TextFlow"] = Role.Text;
			classRoleMap["org.eclipse.draw2d.Label"] = Role.Text;
			classRoleMap["org.eclipse.draw2d.ImageFigure"] = Role.Picture;
		}

		internal SwtFigureFlavorElement(SwtFlavorElement canvas, SwtFigureFlavorElement parentNode, JavaObjectWrapper jow)
			: base(jow, canvas, canvas)
		{
			this.canvas = canvas;
			this.parentNode = parentNode;
			// Read once at construction; CalcOffsetToCanvas uses it to decide whether this figure
			// contributes an offset for its descendants.
			this.hasCoords = jow.Invoke<bool>("isCoordinateSystem");
		}

		///<inheritdoc />
		override public void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			// Also sets mappedClazz to the class that produced the role.
			role = MapClassToRole(jow.Lineage, out mappedClazz);
			capabilities = new string[] { "javaelement" };
			preferredCap = null;
		}

		/// <inheritdoc />
		override public Rectangle ElementRectangle
		{
			get
			{
				try
				{
					return CalcItemRect(false);
				}
				catch (Exception)
				{
					return Rectangle.Empty;
				}
			}
		}

		internal SwtFlavorElement Canvas
		{
			get { return canvas; }
		}

		internal bool HasCoords
		{
			get { return hasCoords; }
		}

		private Rectangle CalcItemRect(bool client)
		{
			double scale;
			Point point = CalcOffsetToCanvas(out scale);
			JavaObjectWrapper jowRect = jow.Invoke<JavaObjectWrapper>("getBounds");
			// The Java rectangle is parsed from its string form.
			Rectangle bounds = SwtUtil.ParseFigureRect(jowRect.ToString());
			// All four values are multiplied by the accumulated scale and truncated by the int
			// casts.
			bounds = new Rectangle((int)(bounds.X * scale), (int)(bounds.Y * scale), (int)(bounds.Width * scale), (int)(bounds.Height * scale));
			bounds.Offset(point);
			// With client false, the canvas client area's screen location is added; this class
			// only calls it that way.
			if ( !client )
				bounds.Offset(canvas.ClientScreenRectangle.Location);
			return bounds;
		}

		/// <returns>
		/// all the relevant offset for drawing related to scrolling and zooming in containing figures 
		/// header value is not included
		/// </returns>
		private Point CalcOffsetToCanvas( out double scale )
		{
			// Walks the parent chain up to the root, whose parent is null. Example: one ancestor
			// with bounds at (20,30), client area at (5,10) and zoom 2 gives
			// (-10,-20)+(20,30)=(10,10) and scale 2. A child with bounds (4,6,8,8) then becomes
			// (8,12,16,16) offset to (18,22,16,16).
			Point res = Point.Empty;
			scale = 1;
			SwtFigureFlavorElement curr = parentNode;
			while (curr != null)
			{
				if (curr.hasCoords)
				{
					JavaObjectWrapper jowRectP = curr.jow.Invoke<JavaObjectWrapper>("getBounds");
					JavaObjectWrapper jowInsP = curr.jow.Invoke<JavaObjectWrapper>("getClientArea");
					Point p = SwtUtil.ParseFigureRect(jowRectP.ToString()).Location;
					Point ins = SwtUtil.ParseFigureRect(jowInsP.ToString()).Location;
					double zoom = 1;
					// Zoom is read only from figures that expose a scale property; others use 1.
					if (curr.jow.HasProperty("scale"))
					{
						zoom = curr.jow.Invoke<double>("getScale");
					}
					res.Offset((int)(-ins.X * zoom), (int)(-ins.Y * zoom));
					res.Offset(p);
					// Scales multiply along the chain, so nested zoom levels compound.
					scale = scale * zoom;
				}
				curr = curr.parentNode;
			}
			return res;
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
				try
				{
					return jow.Invoke<bool>("isEnabled");
				}
				catch (Exception)
				{
					// If the call fails, the figure is treated as enabled.
					return true;
				}
			}
		}

		/// <inheritdoc />
		override public bool HasFocus
		{
			// Unlike the other properties, a failure here is not caught.
			get { return jow.Invoke<bool>("hasFocus"); }
		}

		/// <inheritdoc />
		override public bool Valid
		{
			get
			{
				try
				{
					return (bool)jow.InvokeGetSpecialProperty("valid")[0];
				}
				catch (Exception)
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
					if (!jow.Invoke<bool>("isShowing"))
						return false;
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <inheritdoc />
		override public bool EnsureVisible()
		{
			try
			{
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <inheritdoc />
		override public void Focus()
		{
			jow.InvokeVoid("requestFocus");
		}

		/// <inheritdoc />
		override public object GetAttributeValue(Element element, string name)
		{
			// Text attributes are answered only for elements with the text role; everything else
			// goes to the base implementation.
			if (element.Role == Role.Text)
			{
				if (name == "caption")
				{
					return jow.Invoke<string>("getText");
				}
				else if (name == "text")
				{
					return null;
				}
				else if (name == "textcolor")
				{
					return null;
				}
				else if (name == "backgroundcolor")
				{
					return null;
				}
				else if (name == "selectionstart")
				{
					return 0;
				}
				else if (name == "selectionlength")
				{
					return 0;
				}
				else if (name == "selectiontext")
				{
					return null;
				}
			}
			return base.GetAttributeValue(element, name);
		}

		/// <inheritdoc />
		override public void SetAttributeValue(Element element, string name, object value)
		{
			base.SetAttributeValue(element, name, value);
		}

		/// <inheritdoc />
		override public object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "select")
			{
				// "select" does nothing and returns null.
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
			refineMode = FindRefineMode.SearchAll; // for inspector and highlight recommendation
			// Returns null, not an empty list, together with a full-search request.
			return null;
		}
		
		/// <inheritdoc />
		override public bool ForceGeometricSearchAll
		{
			get { return true; } // for getting the correct top most window 
		}
		
		protected Role MapClassToRole(string[] clazzes, out string mappedClazz)
		{
			// The first lineage class present in the map wins. If none matches, the first lineage
			// entry becomes mappedClazz and the role is Unknown.
			foreach (var clazz in clazzes)
			{
				if (classRoleMap.TryGetValue(clazz, out var role))
				{
					mappedClazz = clazz;
					return role;
				}
			}
			mappedClazz = clazzes[0];
			return Role.Unknown;
		}
	}
}
