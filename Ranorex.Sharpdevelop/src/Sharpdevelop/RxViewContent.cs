/*
 * Base view for Ranorex editors hosted in SharpDevelop that hooks its WinForms control into
 * navigation history and the shared property service. Construction finds the control's
 * entry-selection component, so every selection change logs a navigation point built by
 * BuildNavPoint. It also registers the control with RxContentPropertyService, and Dispose undoes
 * both. The view further sets the tab icon from the file type and forwards read-only changes to
 * the contained control.
 */
using System.Windows.Forms;

using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using System;
using System.Drawing;

using System.Windows.Interop;
using System.Windows;
using System.Windows.Media.Imaging;
using ICSharpCode.Core.WinForms;
using Ranorex.Addins;
using Ranorex.Controls;
using Ranorex.Core;

namespace Ranorex.Sharpdevelop
{
	public abstract class RxViewContent : AbstractViewContent
	{
		/// <summary>
		/// Control is cast to a WinForms Control here, and the cast throws if it is another kind of
		/// control.
		/// </summary>
		internal RxViewContent ( OpenedFile primaryFile )
			: base ( primaryFile )
		{
			InitSelectableControl();
			
			RxContentPropertyService.AddPropertyControls ( (Control)Control,
				PropertyContainer );
		}

		readonly PropertyContainer propertyContainer = new PropertyContainer ();
		public PropertyContainer PropertyContainer
		{
			get
			{ return propertyContainer; }
		}

		internal IEntriesSelectable itemsSelectable;

		/// <summary>
		/// Gets the control casted to the Windows.Forms.Control type.
		/// </summary>
		internal Control WinFormsControl
		{
			get
			{
				return (Control)Control;
			}
		}
		
		/// <summary>
		/// Gets or sets the main model object that's displayed in
		/// the view.
		/// </summary>
		protected object ObjectModel { get; set; }

		public override void Dispose()
		{
			if (itemsSelectable != null)
			{
				itemsSelectable.SelectedEntriesChanged -= selectionChangedControl_SelectionChanged;
			}
			itemsSelectable = null;

			RxContentPropertyService.RemovePropertyControls ( Control );

			base.Dispose ();
		}

		private void selectionChangedControl_SelectionChanged ( object sender, EventArgs e )
		{
			NavigationService.Log ( BuildNavPoint() );
		}

		/// <summary>
		/// Can be called again: it removes the handler from the previous control before looking up
		/// the current one.
		/// </summary>
		private void InitSelectableControl ()
		{
			if ( itemsSelectable != null )
			{
				itemsSelectable.SelectedEntriesChanged -= selectionChangedControl_SelectionChanged;
			}

			itemsSelectable = SharpDevelopHelper.GetEntriesSelectableControl ( (Control)Control );
			if ( itemsSelectable != null )
			{
				// avoid attaching the event twice
				itemsSelectable.SelectedEntriesChanged -= selectionChangedControl_SelectionChanged;

				// main work: attaching the event
				itemsSelectable.SelectedEntriesChanged += selectionChangedControl_SelectionChanged;
			}
		}

		protected override void OnWorkbenchWindowChanged ()
		{
			base.OnWorkbenchWindowChanged();
			SetIcon();
		}

		/// <summary>
		/// Converts the WinForms icon for the file type into a WPF BitmapSource for the tab.
		/// Nothing happens without a window or an icon.
		/// </summary>
		void SetIcon ()
		{
			if ( WorkbenchWindow != null )
			{
				// set tab icon
				var icon = WinFormsResourceService.GetIcon ( IconService.GetImageForFile ( PrimaryFileName ) );
				if ( icon != null )
				{
					WorkbenchWindow.Icon = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon (
						icon.Handle,
						System.Windows.Int32Rect.Empty,
						BitmapSizeOptions.FromEmptyOptions() );
				}
			}
		}

		/// <summary>
		/// The read-only flag and the window lock change only if a control implementing
		/// IReadOnlyCapable is found; the base is notified in every case.
		/// </summary>
		protected override void OnReadOnlyChanged ( bool readOnly )
		{
			var view = GetPrimaryViewControl ( this );
			var c = SharpDevelopHelper.FindControlByType ( typeof ( IReadOnlyCapable ), (Control)view )
				as IReadOnlyCapable;
			if ( c != null )
			{
				c.IsReadOnly = readOnly;
				WorkbenchWindow.IsLocked = readOnly;
			}

			base.OnReadOnlyChanged ( readOnly );
		}
	}
}
