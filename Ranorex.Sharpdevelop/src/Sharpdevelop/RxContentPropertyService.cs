/*
 * Keeps the workbench property grid in step with the Ranorex controls inside each registered pad
 * or view. A content registers a WinForms control and a PropertyContainer, and the service records
 * the IHasPropertyContent controls found inside that control. When the active workbench content
 * changes, only the new content's controls stay subscribed. Their selection changes are copied
 * into that content's container, and value edits from the grid or from RectangleCollectionEditor
 * are passed back to the control that holds a selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Controls;
using Ranorex.Controls.Infrastructure;
using Control = System.Windows.Forms.Control;

namespace Ranorex.Sharpdevelop
{
    internal static class RxContentPropertyService
    {
        /// <summary>
        /// Runs on first use of the class, which for RxPadContent and RxViewContent is their
        /// constructor.
        /// </summary>
        static RxContentPropertyService ()
        {
            propertyPad = SharpDevelopHelper.GetPropertyGrid();

            WorkbenchSingleton.Workbench.ActiveContentChanged += Workbench_ActiveContentChanged;

            propertyPad.PropertyValueChanged += PropertyPad_PropertyValueChanged;

            RectangleCollectionEditor.PropertyValueChanged += PropertyPad_PropertyValueChanged;
        }

        private static readonly PropertyGrid propertyPad;
        private static readonly IDictionary<object, IEnumerable<IHasPropertyContent>> propertyControls =
            new Dictionary<object, IEnumerable<IHasPropertyContent>>();
        private static readonly IDictionary<object, PropertyContainer> propertyContainers =
            new Dictionary<object, PropertyContainer>();

        /// <summary>
        /// Key of the active content's control, or null when none is active; the handlers return
        /// early while it is null.
        /// </summary>
        private static object currentContent;
        
        /// <summary>
        /// Registering the same content again replaces its entry. Where and Cast are deferred, so
        /// the control list is filtered again each time it is enumerated.
        /// </summary>
        internal static void AddPropertyControls(object content,
            PropertyContainer propertyContainer)
        {
            if (! (content is Control))
            {
                throw new NotSupportedException ( "Only Windows Forms Controls supported at the moment." );
            }
            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer");
            }

            var propertyControl = SharpDevelopHelper.FindControlsByType (typeof(IHasPropertyContent),
                (Control)content)
                .Where(c => c is IHasPropertyContent)
                .Cast<IHasPropertyContent>();

            propertyControls[content] = propertyControl;
            propertyContainers[content] = propertyContainer;
        }

        /// <summary>
        /// Throws KeyNotFoundException for content that was never registered, because the
        /// dictionary indexer is used.
        /// </summary>
        internal static void RemovePropertyControls(object content)
        {
            UnregisterControls(propertyControls[content]);

            propertyControls.Remove(content);
            propertyContainers.Remove(content);
            if (Equals(currentContent, content))
            {
                currentContent = null;
            }
        }

        private static void Workbench_ActiveContentChanged (object sender, EventArgs e)
        {
            // Content that is neither RxPadContent nor RxViewContent passes null, which leaves no
            // controls subscribed.
            if (WorkbenchSingleton.Workbench.ActiveContent is IHasPropertyContainer)
            {
                var content = WorkbenchSingleton.Workbench.ActiveContent as RxPadContent;
                var content2 = WorkbenchSingleton.Workbench.ActiveContent as RxViewContent;

                UpdatePropertyControlEvents (content?.Control ?? content2?.Control);
            }
        }
	
        /// <summary>
        /// Unsubscribing from every registered control first means only the active content's
        /// controls raise selection events. Content that was never registered throws
        /// KeyNotFoundException.
        /// </summary>
        private static void UpdatePropertyControlEvents (object content)
        {
            UnregisterControls (propertyControls.SelectMany ( p => p.Value ) );

            currentContent = content;

            // update propertyGrid when selection changes
            if (currentContent != null)
            {
                foreach (var ctrl in propertyControls[currentContent])
                {
                    ctrl.SelectedObjectsChanged += propertyControls_SelectedObjectsChanged;
                }
            }

            // Removing before adding leaves exactly one subscription of this handler, however
            // often this runs.
            propertyPad.PropertyValueChanged -= PropertyPad_PropertyValueChanged;
            propertyPad.PropertyValueChanged += PropertyPad_PropertyValueChanged;
        }

        private static void UnregisterControls ( IEnumerable<IHasPropertyContent> controls )
        {
            foreach (var ctrl in controls)
            {
                ctrl.SelectedObjectsChanged -= propertyControls_SelectedObjectsChanged;
            }
        }

        private static void propertyControls_SelectedObjectsChanged()
        {
            if (currentContent == null)
            {
                return;
            }

            // Example: with two controls where only the second has a selection, the container
            // shows the second control's objects; with no selection anywhere it is set to null.
            propertyContainers[currentContent].SelectedObjects =
                propertyControls[currentContent].Select (c => c.SelectedObjects)
                    .FirstOrDefault (o => o != null);
        }

        private static void PropertyPad_PropertyValueChanged (
            object s,
            PropertyValueChangedEventArgs e)
        {
            if (currentContent == null)
            {
                return;
            }

            // Value edits go to the first control that currently has a selection, or nowhere if
            // none does.
            var currentProperyControl = propertyControls[currentContent]
                .FirstOrDefault(c => c.SelectedObjects != null);

            currentProperyControl?.OnPropertyValueChanged(e);
        }
    }
}
