using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Ranorex.Libs;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Ranorex.Libs.WinApi;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Core.Repository;
using Ranorex.Core.Utils.IO;
using Ranorex.Core.WinApi;
using Button=System.Windows.Forms.Button;
using MouseEventArgs=System.Windows.Forms.MouseEventArgs;

using System.ComponentModel.Design;
using Ranorex.Core.Testing;
using Ranorex.Controls.Models;
using Ranorex.Libs.Util;
using Color = System.Drawing.Color;
using static Ranorex.Core.Configuration;
using Ranorex.Controls.WinFormsTheme;

namespace Ranorex.Controls
{
	using Form = System.Windows.Forms.Form;
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
	/// <summary>
	/// Ranorex Controls' Util class
	/// </summary>
	public static class ControlsUtil
	{
		/// <summary>
		/// Indicates whether the current theme is a "dark theme" (i.e. a brightness below 128 for all three RGB components)
		/// </summary>
		public static bool IsDarkTheme
		{
			// All three components must be below 128: a window color of (30,30,30) counts as dark,
			// but (200,30,30) does not.
			get { return SystemColors.Window.R < 128 && SystemColors.Window.G < 128 && SystemColors.Window.B < 128; }
		}
		
		internal static readonly Font CommentFont = new Font("Segoe UI", 9.25f);

		/// <summary>the border color of repository element reference images</summary>
		public static readonly Color RepoRefImageBorderColor = Color.Red;
		/// <summary>the alpha value of repository element reference images</summary>
		public static readonly int RepoRefImageAlpha = 80;

		/// <summary>makes sure that the form is fully inside a single screen</summary>
		/// <remarks>this method is not allowed to affect form.Location if screen estate is insufficient!</remarks>
		public static void CheckBounds(Form form, Point preferredLocation)
		{
			CheckBounds(form, preferredLocation, false);
		}


		/// <summary>makes sure that the form is fully inside a single screen</summary>
		/// <remarks>this method is not allowed to affect form.Location if screen estate is insufficient!</remarks>
		public static void CheckBounds(Form form, Point preferredLocation, bool singleScreen)
		{
		  	// Keeps the form's current size but tests it at the preferred location.
		  	Rectangle bounds = form.Bounds;
			bounds.Location = preferredLocation;
			// With singleScreen the form is fitted into the working area of the screen that
			// contains preferredLocation; otherwise the whole screen layout is used.
			Point offset = singleScreen ? 
					Geometry.CalculateEnsureVisibleScrollPixels(Screen.FromPoint(preferredLocation).WorkingArea, bounds) :
					Geometry.CalculateEnsureVisibleScrollPixelsOnScreen(bounds);
			// The offset is subtracted, so an offset of (280, 0) moves a preferred x of 1800 to
			// 1520.
			bounds.Offset(-offset.X, -offset.Y);

			if (bounds != form.Bounds) {
				form.Bounds = bounds;
			}
		}

		/// <summary>
		/// Checks if the specified bounds are fully inside a screen, and sets the bounds and the form state to the specified values.
		/// Also chekcs if the bounds are emtpy, in which case it simply keeps the current bounds and sets the state.
		/// </summary>
		/// <param name="form">The form whose bounds and size should be changed.</param>
		/// <param name="bounds">The new form bounds.</param>
		/// <param name="state">The new form state.</param>
		public static void SetFormBoundsStateFromUserSettings(Form form, Rectangle bounds, FormWindowState state)
		{
			//an empty rectangle means we have loaded settings for the first time, so we use the initial dialog properties
			if(!bounds.IsEmpty) {
				//Set the start position of the form to manually, otherwise setting the bounds would not work
				form.StartPosition = FormStartPosition.Manual;
				form.Bounds = bounds;

				//If the form is maximized, the bounds will change if the previous state was neither minimized nor maximized.
				//Thus, set the state to normal first, then perform the bounds check. If BoundsCheckScreen changes the
				//bounds, no crash occurs if we the window state is normal.
				form.WindowState = FormWindowState.Normal;
				CheckBounds(form, form.Location);

				//If the window was minimized before, we set it to normal, otherwise to the value specified by the argument
				form.WindowState = state == FormWindowState.Minimized ? FormWindowState.Normal : state;
			}
		}

		/// <summary>
		/// Calling this method removes the WS_EX_COMPOSITED extended style on Windows versions up to 6.0
		/// </summary>
		public static CreateParams CheckParams(CreateParams p)
		{
			if(Environment.OSVersion.Version <= new Version(6, 0)) {
				// CreateParams is a reference type, so the passed instance is changed in place as
				// well as returned.
				p.ExStyle &= ~0x02000000;
			}

			return p;
		}
		
		/// <summary>
		/// This method shows a MessageBox with information about the failed version check
		/// from ReportVersion.
		/// </summary>
		/// <param name="owner">The owner window.</param>
		/// <param name="toShow">The exception.</param>
		public static void ShowVersionIncompatibilityError(IWin32Window owner, CompatibilityCheckError toShow)
		{
			// The download option is offered only when the message text contains the download URL.
			bool showDownload = toShow.Message.Contains(Ranorex.Core.BaseServices.Web.GetUrl(RanorexUrl.Download));
			string lbr = Environment.NewLine + Environment.NewLine;
			string action = showDownload ? lbr + "Click 'OK' to open the download archive now." : string.Empty;
			MessageBoxButtons buttons = showDownload ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK;
			
			DialogResult result = MessageBox.Show(owner, toShow.Message + action, "Version Incompatibility", buttons,  MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
			
			// The download page opens only on OK; Cancel or closing the box does nothing more.
			if(showDownload && result == DialogResult.OK) {
				Ranorex.Core.BaseServices.Web.OpenUrl(RanorexUrl.Download);
			}
		}

		/// <summary>
		/// Ensures that the required resources are in the cache, to speed up
		/// the drawing of tree structures. Only call this method once!
		/// </summary>
		public static void EnableResourceCaching()
		{
			// Ensure resource cache for controls are active
			CachedResourceManager.EnsureActive(typeof(Properties.Resources));
            // The Aga resource type is looked up by its full name; Assembly.GetType returns null
            // if no type of that name exists.
            CachedResourceManager.EnsureActive(typeof(TreeViewAdv).Assembly.GetType("Aga.Controls.Properties.Resources"));
		}
		
		/// <summary>
		/// Determines wether the context menu contains at least one visible and clickable item.
		/// </summary>
		/// <param name="contextMenuStrip">The context menu or tool strip.</param>
		/// <returns>true, in case, there are clickable items.</returns>
		public static bool HasClickableItems(ToolStrip contextMenuStrip)
		{
			foreach(ToolStripItem entry in contextMenuStrip.Items) {
				// Available is used rather than Visible, because Visible reads false while the
				// menu itself is not shown. An empty strip returns false.
				if(entry.Enabled && entry.Available) {
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Starts the RanorexInstrumentationWizard.
		/// </summary>
		/// <param name="parent">Parent window.</param>
		/// <param name="pageName">The name of the page to go to.</param>
		/// <param name="props">Properties.</param>
		public static void StartRanorexInstrumentationWizard(Control parent, string pageName, IDictionary<string, string> props)
		{
			// Falls back to showing the wizard modally in this process when the external start
			// returns false.
			if(!Util.StartRanorexInstrumentationWizard(pageName, props)) {
				var wizardForm = WizardForm.CreateWithPageName(pageName, new CommonOptions(props));
				wizardForm.ShowDialog(parent);
			}
		}

		/// <summary>
		/// Offers the user a SaveFileDialog to save a screenshot.
		/// </summary>
		/// <param name="parent">The parent control.</param>
		/// <param name="image">The image to save.</param>
		/// <param name="fileName">Default filename or <c>null</c> for no preset filename</param>
		/// <param name="favorJpg">Whether to favor the jpg or png format</param>
		public static void SaveImageWithDialog(Control parent, Image image, string fileName, bool favorJpg)
		{
			var dialog = new SaveFileDialog {
				RestoreDirectory = true,
				Filter = favorJpg ? "JPEG Image|*.jpg|PNG Image|*.png|Bitmap Image|*.bmp" : "PNG Image|*.png|Bitmap Image|*.bmp|JPEG Image|*.jpg",
				FileName = fileName ?? String.Empty
			};
			
			if(dialog.ShowDialog(parent) == DialogResult.OK) {
				try {
					using(Stream stream = dialog.OpenFile()) {
						// FilterIndex is 1-based, and the filter order depends on favorJpg, so
						// each case mirrors the Filter string. The typed file extension does not
						// pick the format.
						switch(dialog.FilterIndex) {
							case 1:
								image.Save(stream, favorJpg ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png);
								break;
							case 2:
								image.Save(stream, favorJpg ? System.Drawing.Imaging.ImageFormat.Png : System.Drawing.Imaging.ImageFormat.Bmp);
								break;
							case 3:
								image.Save(stream, favorJpg ? System.Drawing.Imaging.ImageFormat.Bmp : System.Drawing.Imaging.ImageFormat.Jpeg);
								break;
						}
					}
				} catch(Exception ex) {
					// Failures from opening the file or encoding the image are shown to the user,
					// not thrown.
					MessageBox.Show(parent, "Failed to save the image file '" + dialog.FileName + "'. " +
					                ExceptionHelper.GetExceptionFullMessage(ex),
					                "Saving Image Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Clears the whole control including subs. Form.Controls.Clear does not remove the subs, which results in memory leaks.
		/// </summary>
		/// <param name="controls">The control collection that should be cleared.</param>
		/// <param name="dispose">Dispose all controls in collection.</param>
		public static void ClearControlCollection(Control.ControlCollection controls, bool dispose)
		{
			// Works on a copy because disposing a control removes it from its parent's collection,
			// which would change the collection during enumeration.
			Control[] array = new Control[controls.Count];
			controls.CopyTo(array, 0);
			foreach(Control c in array) {
				if(dispose) {
					// Moves focus to the nearest ancestor that accepts it, so focus is not left on
					// a control being disposed.
					if(c.ContainsFocus) {
						for(Control control = c.Parent; control != null; control = control.Parent) {
							if(control.Focus())
								break;
						}
					}
					c.Dispose();
				}
				else {
					// Without dispose the controls are only hidden and detached; the caller keeps
					// them and must dispose them.
					c.Visible = false;
				}
			}
			controls.Clear();
		}

		/// <summary>
		/// Ends the edit mode of all node controls in case of currently edited nodes.
		/// </summary>
		/// <param name="treeView"></param>
		public static void EndEditMode(TreeViewAdv treeView)
		{
			// EndEdit is called on every editable node control, whether or not it is editing.
			foreach(NodeControl nodeControl in treeView.NodeControls) {
				var editableControl = nodeControl as EditableControl;
				if(editableControl != null) {
					editableControl.EndEdit(false);
				}
			}
		}

		/// <summary>
		/// Removes the description panel from the PropertyGrid
		/// </summary>
		/// <param name="grid"></param>
		public static void HidePropertyGridDescription(PropertyGrid grid)
		{
			foreach(Control c in grid.Controls) {
				//PropertyGridView.DocComment is internal so we check the type name here
				if(c.GetType().Name == "DocComment") {
					// Only the first child with that type name is hidden; if none matches, the
					// grid is left unchanged.
					c.Visible = false;
					break;
				}
			}
		}

		/// <summary>
		/// Checks whether the specified window element is fully visible on the screen.
		/// </summary>
		/// <param name="elem">The element to check.</param>
		/// <returns>Whether the window is fully visible</returns>
		public static bool IsWindowCompletelyVisible(Element elem)
		{
			object handleObj = elem.GetAttributeValue("handle");
			// Only a boxed IntPtr is accepted; any other attribute type counts as not visible.
			if(handleObj == null || !(handleObj is IntPtr)) {
				return false;
			}
			
			IntPtr handle = (IntPtr) handleObj;
			// Visibility is judged for the top-level root window, not for the element's own
			// window.
			handle = Win32.GetAncestor(handle, Win32.GetAncestorFlag.GetRoot);
			Rectangle visibleRect;
			Win32.GetWindowRect(handle, out visibleRect);
			
			// check, whether window and original element is visible
			if (Win32.IsIconic(handle) || (((int) Win32.GetWindowStyle(handle)) & 0x10000000) == 0) {
				return false;
			}
			
			// shrink to minimal visible part
			if (visibleRect.Width > 24 && visibleRect.Height > 24) {
				visibleRect.Inflate(-10, -10);
			}
			
			// Walks the windows above this one in z-order. Any shown, non-minimized window that
			// overlaps the shrunk rectangle makes the result false.
			while(handle != IntPtr.Zero) {
				handle = Win32.GetWindow(handle, Win32.GetWindowCommand.GwHwndPrev);
				
				Ranorex.Libs.WinApi.WindowStyles style = Win32.GetWindowStyle(handle);
				// covering windows must not be invisible or iconized
				if (Win32.IsIconic(handle) || ((int) style & 0x10000000) == 0) {
					continue;
				}
				
				string className = Win32.GetClassName(handle);
				
				// skip logging highlight rectangles
				if (className == "_RxHilite" || className == "Button") {
					continue;
				}
				
				Rectangle rect;
				Win32.GetWindowRect(handle, out rect);
				
				// shrink on maximized window since decoration can lie inside
				if ((((int) style) & 0x01000000) != 0) {
					rect.Inflate(-8, -8);
				}
			
				if (rect.IntersectsWith(visibleRect)) {
					return false;
				}
			}
			
			// check if visible part is inside the virtual screen
			Rectangle work = SystemInformation.VirtualScreen;
			work.Intersect(visibleRect);
			// True only if the whole shrunk rectangle lies inside the virtual screen spanning all
			// monitors.
			return work == visibleRect;
		}

		/// <summary>
		/// Checks whether a KeyEventArgs represents the copy shortcut (Ctrl+C or Ctrl+Insert)
		/// </summary>
		/// <param name="e">The <see cref="KeyEventArgs"/></param>
		/// <returns><c>true</c> if the shortcut is pressed; otherwise, <c>false</c></returns>
		public static bool IsCopyShortcut(KeyEventArgs e)
		{
			// Modifiers must match exactly, so Ctrl+Shift+C and Ctrl+Alt+Insert are not copy
			// shortcuts.
			return (e.KeyCode == Keys.C && e.Modifiers == Keys.Control) ||
			       (e.KeyCode == Keys.Insert && e.Modifiers == Keys.Control);

		}
		
		/// <summary>
		/// Checks whether a KeyEventArgs represents the paste shortcut (Shift+Insert or Ctrl+V)
		/// </summary>
		/// <param name="e">The <see cref="KeyEventArgs"/></param>
		/// <returns><c>true</c> if the shortcut is pressed; otherwise, <c>false</c></returns>
		public static bool IsPasteShortcut(KeyEventArgs e)
		{
			return (e.KeyCode == Keys.V && e.Modifiers == Keys.Control) ||
			       (e.KeyCode == Keys.Insert && e.Modifiers == Keys.Shift);
		}
		
		/// <summary>
		/// Draws lines around the cells of the specified row of the treeview. 
		/// </summary>
		/// <param name="e">Draws lines around the cells of the specified row of the treeview. </param>
		/// <param name="treeView">The treeview for which this row is drawn.</param>
		/// <param name="clientRectWidth">The width of the client rectangle of the tree view.</param>
		internal static void DrawGridLinesInTreeView(TreeViewRowDrawEventArgs e, TreeViewAdv treeView, int clientRectWidth) {
			Rectangle rowRect = e.RowRect;
			int leftBorder = 0;
			
			//Draw grid lines around each column.
			foreach (TreeColumn col in treeView.Columns) {
				if(col.IsVisible) {
					Rectangle rectangle = new Rectangle(leftBorder, rowRect.Y, col.Width, rowRect.Height);
					Pen conceptPen = new Pen(WinFormsThemeManager.TreeViewGridLineColor.Color, 1f);
					// DrawRectangle covers width + 1 pixels, so each rectangle's right edge lands
					// on the next one's left edge and neighbours share a line.
					e.Graphics.DrawRectangle(conceptPen, rectangle);
					conceptPen.Dispose();
					leftBorder += col.Width;
				}
			}
			
			//If the columns do not fill the client width, we need to draw a grid line, in order to finish the gap
			if (leftBorder < clientRectWidth) {
				Rectangle rectangle = new Rectangle(leftBorder, rowRect.Y, clientRectWidth - leftBorder, rowRect.Height);
				Pen conceptPen = new Pen(WinFormsThemeManager.TreeViewGridLineColor.Color, 1f);
				e.Graphics.DrawRectangle(conceptPen, rectangle);
				conceptPen.Dispose();
			}
		}
		
		/// <summary>
		/// Sets the text color depending on the draw selection. 
		/// </summary>
		/// <param name="e">DrawEventArgs of the NodeTextBox.</param>
		internal static void DrawTextSelectionColor(DrawEventArgs e) {
			DrawContext context = e.Context;
			
			//sets the text color depending on the draw selection mode
			if (context.DrawSelection == DrawSelectionMode.Active) {
				e.TextColor = WinFormsThemeManager.HighlightText.Color;
			} else if (context.DrawSelection == DrawSelectionMode.Inactive) {
				e.TextColor = WinFormsThemeManager.Text.Color;
			} else if (context.DrawSelection == DrawSelectionMode.FullRowSelect) {
				e.TextColor = WinFormsThemeManager.HighlightText.Color;
			}
			
			// A disabled context always wins over the selection color. Modes other than the three
			// above keep the existing TextColor.
			if(!context.Enabled) {
				e.TextColor = WinFormsThemeManager.GrayText.Color;
			}
		}

		/// <summary>
		/// Enables the silent mode for ActiveX WebBrowser instances.
		/// </summary>
		/// <param name="wb">The WebBrowser instance</param>
		/// <remarks>The WPF WebBrowser otherwise opens a dialog on script errors. To bypass this we can just set
		/// the browser to silent mode.</remarks>		
		internal static void HideScriptErrors(System.Windows.Controls.WebBrowser wb)
		{
			try {
				// Get an instance of the hidden browser property field.
				FieldInfo fi = typeof(System.Windows.Controls.WebBrowser).GetField("_axIWebBrowser2",
				                                                                   BindingFlags.Instance | BindingFlags.NonPublic);
				
				// If the property couldn't be found, return.
				if(fi == null) {
					return;
				}
				
				// Get the property's value from the WebBrowser control.
				object browser = fi.GetValue(wb);
				
				// If the browser's not ready, try this method again when it is.
				if(browser == null) {
					// The ActiveX object is not there before load, so the call is repeated on
					// Loaded.
					wb.Loaded += (o, s) => {
						HideScriptErrors(wb);
					};
					return;
				}
				
				// Set the silent property to true.
                browser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, browser, new [] {(object)true});
			}
            // ReSharper disable once EmptyGeneralCatchClause
			catch { }
		}
	}
}
