/*
 * Runs a dialog in which the user first picks a UI element from an element tree and then chooses
 * validations for it, which are returned as ValidationRecordItem objects in ResultRecordItems. The
 * constructor only stores its arguments. OnLoad starts a one-shot timer, and its tick builds the
 * tab controls and the element tree, so the heavy setup runs after the form has been painted. Each
 * new selection in the tree or the image navigator rebuilds the attribute list and the image
 * editor through navigators_InternalStatusChanged. The first press of OK moves from element
 * selection to validation settings, and the second press builds the result items; the window
 * bounds are read from and written back to the user configuration.
 */
namespace Ranorex.Controls
{
	using Form = System.Windows.Forms.Form;
	using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
	using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
	using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
	using Ranorex;
	using Ranorex.Controls.WinFormsTheme;
	using Ranorex.Core;
	using Ranorex.Core.Remoting;
	using Ranorex.Core.Recorder;
	using Ranorex.Core.Repository;

	public class RecorderValidationForm : Form
	{
		/// <summary>
		/// Image cropping editor for the current target; it is disposed and recreated on every
		/// target change, and it is null when the image tab is hidden.
		/// </summary>
		private ImageSelectionEditor selectionEditor;
		private ElementTreeAdv elementTree;
		private readonly RecordTable table;
		/// <summary>
		/// Pending image validation, created together with selectionEditor; it is added to the
		/// results only if OK is pressed with Contains or Compare selected.
		/// </summary>
		private ValidationRecordItem imageRecordItem;

		/// <summary>
		/// Replaced on every tree or navigator selection, and null when no element is selected;
		/// every result item is built against it.
		/// </summary>
		private ElementInfo targetElementInfo;
		/// <summary>
		/// Starts in ElementSelection, so the dialog opens on the element picking page and OK acts
		/// as "Next".
		/// </summary>
		private DisplayMode displayMode = DisplayMode.ElementSelection;
		private readonly bool showImageTab;
		private readonly bool startupWithImageTab;

		private readonly TargetMode targetMode;
		/// <summary>
		/// Read by UpdateAttributeListView to pre-check Exists and the preferred content attribute;
		/// it must be set before the list is built.
		/// </summary>
		private bool useDefaultAttrs = false;

		public RecorderValidationForm(RecordTable table, ElementInfo targetInfo, bool startupWithImageTab, bool showImageTab, TargetMode targetMode)
		{
            // Runs before InitializeComponent, which applies resources to every control.
            CachedResourceManager.EnsureActive(typeof(Properties.Resources));
            CachedResourceManager.EnsureActive(typeof(Aga.Controls.Tree.TreeViewAdv).Assembly.GetType("Aga.Controls.Properties.Resources"));

			InitializeComponent();
			this.targetMode = targetMode;
			this.targetElementInfo = targetInfo;
			this.table = table;
			this.showImageTab = showImageTab;
			this.startupWithImageTab = startupWithImageTab;
			
			// Theme
			if (WinFormsThemeManager.IsEnabled)
			{
				WinFormsThemeManager.Apply(this);
			}
		}

		/// <summary>
		/// Restores the saved window bounds and then arms loadTimer, which does the rest of the
		/// setup once the message loop runs.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// get bounds and state from config
			ControlsUtil.SetFormBoundsStateFromUserSettings(this, 
                (System.Drawing.Rectangle)Configuration.Current["recorder.validation.formbounds"],
				FormWindowState.Normal);
			
			// The timer tick disables itself, so InitializeValidation runs exactly once per load.
			this.loadTimer.Enabled = true;
		}
		
		/// <summary>
		/// Filled by BuildResultRecordItems when OK completes; it is cleared at the start of each
		/// build, so it holds only the last accepted set.
		/// </summary>
		public IList<ValidationRecordItem> ResultRecordItems { get; set; } = new List<ValidationRecordItem>();
		
		/// <summary>
		/// Keeps the image radio buttons and imageRecordItem in step with the editor's rectangle;
		/// imageRecordItem is never null here because it is created in the same step as the editor.
		/// </summary>
		private void selectionEditor_SelectionChanged(object sender, EventArgs e)
		{
			if (this.selectionEditor == null)
				return;
			
			// select contains validation if image is not empty
			if (!this.selectionEditor.SelectedRectangle.IsEmpty && this.radioButtonNone.Checked)
				this.radioButtonContains.Checked = true;
			
			// With None chosen the rectangle is not copied, and imageRecordItem keeps its previous
			// selection.
			if (!this.radioButtonNone.Checked)
				this.imageRecordItem.ImageBasedLocation.ImageSelectionRectangle = this.selectionEditor.SelectedRectangle;
		}

		private void RecorderValidationForm_MouseWheel(object sender, MouseEventArgs e)
		{
			// Mouse wheel events reaching the form are forwarded so the editor can zoom; nothing
			// happens while no editor exists.
			this.selectionEditor?.OnMouseWheel(sender, e);
		}

		/// <summary>
		/// TargetMode has only Host and Remote, and each one gets its own preparation of the
		/// element tree.
		/// </summary>
		private void InitForSpecificTargetMode()
		{
			switch (this.targetMode)
			{
				case TargetMode.Host:
					this.InitForHostTargetMode();
					break;
					
				case TargetMode.Remote:
					this.InitForRemoteTargetMode();
					break;
			}
		}		
		
		/// <summary>
		/// Synchronises every connected, event-synchronising remote endpoint, then limits the tree
		/// to mobile app elements. Per endpoint, Retry loops back into Synchronize, Ignore leaves
		/// the loop and moves on, and Abort closes the form and skips the rest of the setup.
		/// </summary>
		private void InitForRemoteTargetMode()
		{
			// Update ui data of connected remote devices
            // some devices may not be able to get their ui data (exception thrown),
            // the user may retry, ignore it or abort the dialog.

            foreach (var endpoint in RemoteServiceLocator.Service.AllKnownEndpoints)
			{
				if (endpoint.Status == ChannelState.Connected && endpoint.IsSynchronizingEvents)
				{
					// Starting at Retry lets the loop make its first attempt; a successful
					// Synchronize breaks out at once.
					DialogResult r = DialogResult.Retry;
					while (r == DialogResult.Retry)
					{
						try
						{
							endpoint.Synchronize();
							break;	// success
						}
						catch (Exception e)
						{
							r = MessageBox.Show(this,
							                    "Failed to get UI data from mobile device '"
							                    + endpoint.RemoteInfo.DisplayName
							                    + "'. Details: " + e.Message,
							                    "UI Synchronization",
							                    MessageBoxButtons.AbortRetryIgnore,
							                    MessageBoxIcon.Warning);

							if (r == DialogResult.Abort)
							{
								this.Close();
								return;
							}
						}
					}
				}
			}

			// filter elements
			IList<Element> list = ElementEngine.Instance.RootElement.Find( new RxPath( "./mobileapp" ) );
			// Only the elements matched by "./mobileapp" stay visible in the tree.
			this.elementTree.UseFiltering = true;
			this.elementTree.SetFilterList( list );
			
			// update validation element
			if (list.Count > 0)
			{
				// The first matching app becomes both the tree's current element and the target.
				// With no match, targetElementInfo keeps the value passed to the constructor.
				this.elementTree.UpdateElementData(list[0]);
				this.targetElementInfo = ElementInfo.Create( list[0], null, null, false, true, "" );
			}
			this.elementTree.ExpandCompleteTree();
			
			// Show element selection page
			this.displayMode = DisplayMode.ElementSelection;
		}

		private void InitForHostTargetMode()
		{
			// In host mode the tree simply opens on the element supplied by the caller, using its
			// live element or its snapshot.
			this.elementTree.UpdateElementData(this.targetElementInfo.LiveElementOrSnapshot);
		}

		/// <summary>
		/// Rebuilds the image tab for the current target. The tab is shown only if showImageTab is
		/// set and the element has a non-zero client width and height; otherwise imageRecordItem is
		/// cleared and the tab is removed, so no image validation can be produced.
		/// </summary>
		private void UpdateImageValidation()
		{
            //get rid of any previous editor
            if (this.selectionEditor != null && this.tabPageImage.Controls.Contains(this.selectionEditor))
			{
				// The old editor is removed and disposed before a new one is created, so only one
				// editor is ever hosted on the tab.
				this.tabPageImage.Controls.Remove(this.selectionEditor);
				this.selectionEditor.Dispose();
				this.selectionEditor = null;
			}

			if (this.showImageTab && this.targetElementInfo != null &&
				this.targetElementInfo.Element.ClientRectangle.Width > 0  &&
			    this.targetElementInfo.Element.ClientRectangle.Height > 0)
			{
				this.ShowImageTab();
				// create editor for image selection
				this.imageRecordItem = new ValidationRecordItem(Duration.Zero, this.targetElementInfo, ValidationAction.ContainsImage, string.Empty, string.Empty, this.table);
				// select entire element as default choice
				this.imageRecordItem.ImageBasedLocation.ImageSelectionRectangle = new Rectangle(0, 0, this.targetElementInfo.Element.ScreenRectangle.Width, this.targetElementInfo.Element.ScreenRectangle.Height);
				this.selectionEditor = new ImageSelectionEditor(this.imageRecordItem, ImageSelectionEditorMode.Validation) { Dock = DockStyle.Fill };
				this.selectionEditor.SelectionChanged += new EventHandler(selectionEditor_SelectionChanged);
                //also allow zooming with mousewheel while pressing ctrl
                this.MouseWheel -= RecorderValidationForm_MouseWheel;
                this.MouseWheel += RecorderValidationForm_MouseWheel;
                
				this.tabPageImage.Controls.Add(this.selectionEditor);
				// Child index 0 puts the editor at the front of the z-order; because WinForms
				// docks controls in reverse z-order, the Fill-docked editor takes the space left
				// beside the radio group box.
				this.tabPageImage.Controls.SetChildIndex(this.selectionEditor, 0);
			}
			else
			{
				this.imageRecordItem = null;
				this.HideImageTab();
			}
		}

		/// <summary>
		/// Both Show and Hide check membership first, so repeated calls neither add the page twice
		/// nor fail.
		/// </summary>
		private void HideImageTab()
		{
			this.tabControlValidation.SuspendLayout();
			if (this.tabControlValidation.Contains(this.tabPageImage))
				this.tabControlValidation.TabPages.Remove(this.tabPageImage);
			this.tabControlValidation.ResumeLayout();
		}

		private void ShowImageTab()
		{
			this.tabControlValidation.SuspendLayout();
			if (!this.tabControlValidation.Contains(this.tabPageImage))
				this.tabControlValidation.TabPages.Add(this.tabPageImage);
			this.tabControlValidation.ResumeLayout();
		}

		/// <summary>
		/// Rebuilds the checkbox list for the target. Items 0 and 1 are always Exists and NotExists
		/// with no Tag, followed by four tagged general attributes and one group per capability.
		/// BuildResultRecordItems and lvAttr_ItemChecked rely on these first two positions.
		/// </summary>
		private void UpdateAttributeListView()
		{
			this.lvAttr.BeginUpdate();
			try
			{
				this.lvAttr.Items.Clear();
				this.lvAttr.Groups.Clear();

				// With no target, the list is left empty; OK is then disabled, because
				// CurrentElement is null in that case.
				if (this.targetElementInfo == null)
					return;

				Element element = this.targetElementInfo.Element;
				if (element == null)
					return;

				ListViewGroup genGroup = new ListViewGroup("General", "General");
			    this.lvAttr.Groups.Add( genGroup );

				// default validation
				ListViewItem itemExists = new ListViewItem(new string[] {
											"Exists",
											string.Empty }) { ForeColor = this.ForeColor, Group = genGroup, Checked = this.useDefaultAttrs };
				this.lvAttr.Items.Add(itemExists);
				
				ListViewItem itemNotExists = new ListViewItem(new string[] {
											"NotExists",
											string.Empty }) { ForeColor = this.ForeColor, Group = genGroup, Checked = false };
				this.lvAttr.Items.Add(itemNotExists);
				
				// always add Enabled, HasFocus, Valid and Visible Attributes
				ListViewItem itemEnabled = new ListViewItem(new string[] {
											"Enabled",
											element.Enabled.ToString()}) { Tag = "Enabled", ForeColor = this.ForeColor, Group = genGroup };
				this.lvAttr.Items.Add(itemEnabled);

				ListViewItem itemHasFocus = new ListViewItem(new string[] {
											"HasFocus",
											element.HasFocus.ToString()}) { Tag = "HasFocus", ForeColor = this.ForeColor, Group = genGroup };
				this.lvAttr.Items.Add(itemHasFocus);

				ListViewItem itemValid = new ListViewItem(new string[] {
											"Valid",
											element.Valid.ToString()}) { Tag = "Valid", ForeColor = this.ForeColor, Group = genGroup };
				this.lvAttr.Items.Add(itemValid);

				ListViewItem itemVisible = new ListViewItem(new string[] {
											"Visible",
											element.Visible.ToString()}) { Tag = "Visible", ForeColor = this.ForeColor, Group = genGroup };
				this.lvAttr.Items.Add(itemVisible);

				// role
				this.AddAttributes(this.lvAttr, element.Role, element);

				// all other capabilities
				foreach (Capability cap in Util.GetStaticAndDynamicCapabilities(element))
				{
					this.AddAttributes(this.lvAttr, cap, element);
				}
			}
			finally
			{
				this.lvAttr.EndUpdate();
			}
		}

        /// <summary>
        /// Adds one group per capability and one row per attribute. Capabilities without attributes
        /// are skipped, so no empty group headers appear.
        /// </summary>
        private void AddAttributes(ListViewNF listView, Capability cap, Element element)
        {
            if (cap.Attributes.Count == 0)
            {
                return;
            }

			ListViewGroup group = new ListViewGroup(cap.DisplayName, cap.DisplayName);
            listView.Groups.Add(group);
			
			foreach (var attribute in cap.Attributes.Values)
			{
				object value = null;
				try
				{
					// A failing attribute read is treated like a missing value, so the row shows
					// an empty value in the inactive text color instead of aborting the whole
					// list.
					value = element.GetAttributeValue(attribute.Name);
				}
				catch
				{
					// Attribute not available
					value = null;
				}
				
				string stringValue = value != null ? ValueConverter.ToString(value) : "";
				string name = attribute.DisplayName;
                
				// The attribute name goes into Tag and later becomes the attribute name of the
				// VerifyValue check. Only the preferred capability's content attribute is
				// pre-checked, only when it has a value and useDefaultAttrs is set.
				ListViewItem item = new ListViewItem(new string[]
				                                     {
				                                     	name,
				                                     	stringValue
				                                     })
				{
					Tag = attribute.Name,
					ForeColor = value != null ? this.ForeColor : WinFormsThemeManager.InactiveText.Color,
					Checked = useDefaultAttrs && cap == element.PreferredCapability && cap.ContentAttributeName == attribute.Name && value != null,
					Group = group
				};
				listView.Items.Add(item);
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Two-step button. In ElementSelection it only switches to Validation mode. In Validation
		/// mode it builds the results and closes the form with OK.
		/// </summary>
		private void buttonOk_Click(object sender, EventArgs e)
		{
			if (this.displayMode == DisplayMode.Validation)
			{
                try
                {
                    this.BuildResultRecordItems(this.table);
                    this.DialogResult = DialogResult.OK;
                }
                catch (RanorexException) { }
			}
			else
			{
				this.displayMode = DisplayMode.Validation;
				this.UpdateUserInterfaceState();
			}
		}

		/// <summary>
		/// Turns the checked rows and the image choice into record items. For example, with "Text"
		/// checked and Contains selected, the result is [AttributeEqual Text, ContainsImage]. With
		/// only Exists checked and None selected, the result is [Exists].
		/// </summary>
		private void BuildResultRecordItems(RecordTable table)
		{
			this.ResultRecordItems.Clear();
			
			bool hasAttributeValidation = true;
			
                // Exists and NotExists have a null Tag and are skipped here; each other checked
                // row becomes an AttributeEqual check on the attribute name in its Tag, using the
                // value shown in column 1.
                foreach (ListViewItem curCheckedItem in this.lvAttr.Items)
                {
			        // attribute validation
					if (curCheckedItem.Tag == null || !curCheckedItem.Checked)
						continue;
					
					hasAttributeValidation = false;
					
					ValidationAction valAction = ValidationAction.AttributeEqual;

					ValidationRecordItem validationRecordItem = new ValidationRecordItem(Duration.Zero,
					                                             this.targetElementInfo,
					                                             valAction,
					                                             (string)curCheckedItem.Tag,
					                                             curCheckedItem.SubItems[1].Text,
					                                             table);
					
					
					this.ResultRecordItems.Add(validationRecordItem);
				}
			
			// image validation
			if (this.radioButtonContains.Checked || this.radioButtonCompare.Checked)
			{
				hasAttributeValidation = false;
			}
			
			// Exists is added only when no tagged row is checked and no image mode is selected, so
			// it never comes alongside other checks.
			if (hasAttributeValidation)
			{
				if (this.lvAttr.Items[0].Checked)
				{
					this.ResultRecordItems.Add(new ValidationRecordItem(Duration.Zero, this.targetElementInfo, ValidationAction.Exists, string.Empty, string.Empty, table));
				}					
			}
			
			bool notExistsChecked = false;
			if (this.lvAttr.Items[1].Checked)
			{
				notExistsChecked = true;
				this.ResultRecordItems.Add(new ValidationRecordItem(Duration.Zero, this.targetElementInfo, ValidationAction.NotExists, string.Empty, string.Empty, table));
			}
			
			// Image validation is dropped when NotExists is checked, since the element's image
			// cannot be checked if the element must be absent.
			if (!notExistsChecked && this.imageRecordItem != null && (this.radioButtonContains.Checked || this.radioButtonCompare.Checked))
			{
				
                this.imageRecordItem.Action = this.radioButtonCompare.Checked ? ValidationAction.CompareImage : ValidationAction.ContainsImage;
                // AcceptChanges is called only after the action is set, right before the item is
                // handed out.
                this.selectionEditor?.AcceptChanges();
                this.ResultRecordItems.Add(this.imageRecordItem);
			}
			
			// if no image validation is chosen or the element must not exist, the screenshot is not stored
			if ((this.radioButtonNone.Checked) | notExistsChecked)
				this.targetElementInfo.ScreenShot = null;
		}

		private void RecorderValidationForm_Shown(object sender, System.EventArgs e)
		{
			this.BringToFront();
		}
		
		/// <summary>
		/// Keeps the check marks consistent. Checking Exists unchecks NotExists. Checking NotExists
		/// unchecks every other row and removes the image tab, and unchecking it brings the tab
		/// back. Any other row cannot be checked while NotExists is checked.
		/// </summary>
		private void lvAttr_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			// Exists and NotExists should not be checked together
			if (e.Item.Index == 0)
			{
				if (this.lvAttr.Items.Count > 1 && e.Item.Checked && this.lvAttr.Items[1] != null)
					this.lvAttr.Items[1].Checked = false;		// uncheck "NotExists"
			}
			else if (e.Item.Index == 1)
			{
				if (e.Item.Checked)
				{
					// uncheck all other
					foreach (ListViewItem item in this.lvAttr.Items)
					{
						if (e.Item != item)
							item.Checked = false;
					}
					
					if (this.showImageTab)
						this.tabControlValidation.TabPages.Remove(this.tabPageImage);
				}
				else
				{
					if (this.showImageTab && !this.tabControlValidation.TabPages.Contains(this.tabPageImage))
						this.tabControlValidation.TabPages.Add(this.tabPageImage);
				}
			}
			else
			{
				// NotExists should be unchecked and also means that it is unavailable
				if (this.lvAttr.Items.Count > 1 && e.Item.Checked && this.lvAttr.Items[1] != null && this.lvAttr.Items[1].Checked)
					e.Item.Checked = false;
				
			}
		}

		private void RecorderValidationForm_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is enabled, so Ctrl+A reaches the form before any child control and
			// selects the whole image in the editor.
			if (e.Control && (e.KeyCode == Keys.A))
			    this.selectionEditor?.SelectAll();
		}

		private void buttonChooseDifferentValidationElement_Click(object sender, EventArgs e)
		{
			this.displayMode = DisplayMode.ElementSelection;

			this.UpdateUserInterfaceState();
		}

		/// <summary>
		/// Runs whenever the tree or the image navigator changes the current element, and once at
		/// the end of setup. It rebuilds the target info, the attribute list, the image editor and
		/// the side views, and then refreshes the button states.
		/// </summary>
		private void navigators_InternalStatusChanged(object sender, EventArgs e)
		{
			using (new Util.CursorContext(Cursors.WaitCursor))
			{
				// The check handler is detached while the list is rebuilt, so setting the default
				// check marks does not run the Exists/NotExists rules on a half-built list.
				this.lvAttr.ItemChecked -= this.lvAttr_ItemChecked;
				this.targetElementInfo = this.elementTree.CurrentElement != null ? ElementInfo.Create(this.elementTree.CurrentElement, null, null, false, true, "ElementTree", true) : null;
				this.UpdateAttributeListView();
				this.UpdateImageValidation();
				this.lvAttr.ItemChecked += this.lvAttr_ItemChecked;
				this.elementImageNavigator.UpdateElementData(this.elementTree.CurrentElement);
				this.elementOverview.UpdateElementData( this.elementTree.CurrentElement );
				this.elementPropertyGrid.DisplayElementInPropertyGrid( this.elementTree.CurrentElement );
				this.UpdateUserInterfaceState();
			}
		}

		/// <summary>
		/// Derives every mode-dependent control state from displayMode and the tree's current
		/// element; it is called after each mode or selection change.
		/// </summary>
		private void UpdateUserInterfaceState()
		{
			this.buttonOk.Visible = true;
			this.lvAttr.Enabled = this.groupBoxImageRadio.Enabled = this.displayMode == DisplayMode.Validation;
			this.panelValidation.Visible = this.displayMode == DisplayMode.Validation;
			this.panelNavigation.Visible = this.displayMode == DisplayMode.ElementSelection;
			this.buttonChooseOtherElement.Visible = this.displayMode == DisplayMode.Validation;
			this.buttonOk.Enabled = this.elementTree.CurrentElement != null;
			this.buttonOk.Text = this.displayMode == DisplayMode.ElementSelection ?
				Properties.Resources.ValidationDialogNextText : Properties.Resources.OkText;
			this.labelHeader.Text = this.displayMode == DisplayMode.ElementSelection ?
				Properties.Resources.ValidationDialogSelectElementText : Properties.Resources.ValidationDialogSettingsText;

			if (this.selectionEditor != null)
			{
				this.selectionEditor.Enabled = this.displayMode == DisplayMode.Validation;
			}
		}


		enum DisplayMode
		{
			Validation = 0,
			ElementSelection = 1,
		}
		
		/// <summary>
		/// Passes true to RefreshTree to reload the element tree on demand.
		/// </summary>
		private void toolStripButtonRefresh_Click(object sender, EventArgs e)
		{
			this.elementTree.RefreshTree(true);
		}

		/// <summary>
		/// Main setup, run once from loadTimer_Tick. The order matters: tabControlValidation must
		/// already exist from LateInitToBypassTopmost, and the target-mode preparation runs before
		/// any selection events are wired. useDefaultAttrs is set before the
		/// navigators_InternalStatusChanged call that builds the first attribute list.
		/// </summary>
		void InitializeValidation()
		{
			if (DesignMode)
				return;
			
			this.elementTree = new ElementTreeAdv();
            this.elementTree.ShowToolbar=false;
			if (WinFormsThemeManager.IsEnabled)
			{
				WinFormsThemeManager.Apply(this.elementTree);
			}
			this.selectElementSplitContainer.Panel1.Controls.Add( this.elementTree );
			this.elementTree.BringToFront();
			this.elementTree.Dock = DockStyle.Fill;
			
			this.elementTree.ValidationContextMenuOnly = true;

			// In remote mode this may close the form on Abort, and the setup below still runs.
			this.InitForSpecificTargetMode();
			
			// A navigator selection updates the tree first, and then the shared handler rebuilds
			// the validation views.
			this.elementImageNavigator.InternalStatusChanged += this.elementTree.UpdateElementData;
			this.elementImageNavigator.InternalStatusChanged += this.navigators_InternalStatusChanged;
			this.elementImageNavigator.CollapseStateChanged += this.elementImageNavigator_CollapseStateChanged;
			this.elementTree.InternalStatusChanged += this.navigators_InternalStatusChanged;
			
			this.UpdateImageValidation();

			// Starting on the image tab selects Contains and leaves attributes unchecked.
			// Otherwise None is selected and the default attributes are pre-checked.
			if (this.startupWithImageTab)
			{
				this.tabControlValidation.SelectedTab = this.tabPageImage;
				this.radioButtonContains.Checked = true;
				this.useDefaultAttrs = false;
			}
			else
			{
				this.tabControlValidation.SelectedTab = this.tabPageAttributes;
				this.radioButtonNone.Checked = true;
				this.useDefaultAttrs = true;
			}

			this.lvAttr.ItemChecked += this.lvAttr_ItemChecked;
			this.lvAttr.Columns[1].Width = lvAttr.ClientRectangle.Width;

			this.navigators_InternalStatusChanged(this, EventArgs.Empty);
			
			this.toolStripButtonRefresh.Enabled = true;
			
			this.UpdateUserInterfaceState();

			// The loading panel stays visible until the tree and the lists are built.
			this.loadingPanel.Visible = false;
			this.elementTree.Invalidate(true);
			// The theme is applied again so that it also reaches the controls created after the
			// constructor ran.
			WinFormsThemeManager.Apply(this);
		}

		/// <summary>
		/// When collapsed, the navigator panel is kept at 34 pixels and fixed while resizing; when
		/// expanded, it gets 200 pixels and both panels resize freely.
		/// </summary>
		void elementImageNavigator_CollapseStateChanged(object sender, EventArgs e)
		{
			if (this.elementImageNavigator.Collapsed)
			{
				this.splitContainer2.FixedPanel = FixedPanel.Panel2;
				this.splitContainer2.SplitterDistance = this.splitContainer2.Height - 34;
			}
			else
			{
				this.splitContainer2.FixedPanel = FixedPanel.None;
				this.splitContainer2.SplitterDistance = this.splitContainer2.Height - 200;
			}
		}


        /// <summary>
        /// Runs once after the form first paints. DoEvents lets the settings panel render before
        /// the wait cursor and the slow element loading start.
        /// </summary>
        void loadTimer_Tick(object sender, EventArgs e)
        {
            this.loadTimer.Enabled = false;

            // ensure settings panel is rendered before waiting cursor is shown
            System.Windows.Forms.Application.DoEvents();

            // fix controls CustomTabControl used to bypass topmost
            LateInitToBypassTopmost();

            this.InitializeValidation();
            this.buttonOk.Focus();
        }

        /// <summary>
        /// Creates the two CustomTabControls here rather than in InitializeComponent and moves the
        /// existing tab pages into them; this must happen before InitializeValidation, which uses
        /// tabControlValidation.
        /// </summary>
        void LateInitToBypassTopmost()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecorderValidationForm));

            this.tabControl1 = new System.Windows.Forms.CustomTabControl();
            this.tabControl1.SuspendLayout();
		    this.splitContainer2.Panel1.Controls.Add(this.tabControl1);
		    this.tabControl1.Controls.Add(this.tabPage1);
		    this.tabControl1.Controls.Add(this.tabPage2);
		    resources.ApplyResources(this.tabControl1, "tabControl1");
		    this.tabControl1.Name = "tabControl1";
		    this.tabControl1.SelectedIndex = 0;
		    this.tabControl1.TabStop = false;
		    this.tabControl1.ResumeLayout(false);

            this.tabControlValidation = new System.Windows.Forms.CustomTabControl();
            this.tabControlValidation.SuspendLayout();
            this.panelValidation.Controls.Add(this.tabControlValidation);
			this.tabControlValidation.Controls.Add(this.tabPageAttributes);
			this.tabControlValidation.Controls.Add(this.tabPageImage);
			resources.ApplyResources(this.tabControlValidation, "tabControlValidation");
			this.tabControlValidation.Name = "tabControlValidation";
			this.tabControlValidation.SelectedIndex = 0;
			this.tabControlValidation.TabStop = false;
			this.tabControlValidation.ResumeLayout(false);
        }
		#region IDisposable Members
		
		/// <summary>
		/// Saves the final window bounds under the key that OnLoad reads, so the next dialog opens
		/// at the same place.
		/// </summary>
		void RecorderValidationForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			Configuration.Current["recorder.validation.formbounds"] = this.Bounds;
			Configuration.Current.TrySaveToUserSettings();
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Windows Form Designer generated code

		private IContainer components;
		/// <summary>
		/// Created in LateInitToBypassTopmost rather than in InitializeComponent, like
		/// tabControlValidation below.
		/// </summary>
		private System.Windows.Forms.CustomTabControl tabControl1;
		private System.Windows.Forms.CustomTabControl tabControlValidation;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonChooseOtherElement;
		private System.Windows.Forms.Panel panelNavigation;
		private System.Windows.Forms.SplitContainer selectElementSplitContainer;
		private System.Windows.Forms.SplitContainer splitContainer2;
		private Ranorex.Controls.ElementImageNavigator elementImageNavigator;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.Panel panelValidation;
		private System.Windows.Forms.TabPage tabPageAttributes;
		private System.Windows.Forms.TabPage tabPageImage;
		private Ranorex.Controls.ListViewNF lvAttr;
		private System.Windows.Forms.GroupBox groupBoxImageRadio;
		private System.Windows.Forms.RadioButton radioButtonCompare;
		private System.Windows.Forms.RadioButton radioButtonContains;
		private System.Windows.Forms.RadioButton radioButtonNone;
		private System.Windows.Forms.ToolStrip treeToolStrip;
		private System.Windows.Forms.ToolStripButton toolStripButtonRefresh;
		private Ranorex.Controls.ElementOverview elementOverview;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private Ranorex.Controls.ElementPropertyGrid elementPropertyGrid;
		private System.Windows.Forms.PictureBox pictureBoxLogo;
		private System.Windows.Forms.Label labelHeader;
		/// <summary>
		/// A 50 ms interval, used once to defer initialisation until after the form has loaded.
		/// </summary>
		private System.Windows.Forms.Timer loadTimer;
		private System.Windows.Forms.Panel loadingPanel;
		private System.Windows.Forms.Label labelLoading;

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecorderValidationForm));
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.elementOverview = new Ranorex.Controls.ElementOverview();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.elementPropertyGrid = new Ranorex.Controls.ElementPropertyGrid();
			this.elementImageNavigator = new Ranorex.Controls.ElementImageNavigator();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonChooseOtherElement = new System.Windows.Forms.Button();
			this.panelNavigation = new System.Windows.Forms.Panel();
			this.selectElementSplitContainer = new System.Windows.Forms.SplitContainer();
			this.treeToolStrip = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonRefresh = new System.Windows.Forms.ToolStripButton();
			this.panelValidation = new System.Windows.Forms.Panel();
			this.tabPageAttributes = new System.Windows.Forms.TabPage();
			this.lvAttr = new Ranorex.Controls.ListViewNF();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.tabPageImage = new System.Windows.Forms.TabPage();
			this.groupBoxImageRadio = new System.Windows.Forms.GroupBox();
			this.radioButtonCompare = new System.Windows.Forms.RadioButton();
			this.radioButtonContains = new System.Windows.Forms.RadioButton();
			this.radioButtonNone = new System.Windows.Forms.RadioButton();
			this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
			this.labelHeader = new System.Windows.Forms.Label();
			this.loadTimer = new System.Windows.Forms.Timer(this.components);
			this.loadingPanel = new System.Windows.Forms.Panel();
			this.labelLoading = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.panelNavigation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.selectElementSplitContainer)).BeginInit();
			this.selectElementSplitContainer.Panel1.SuspendLayout();
			this.selectElementSplitContainer.Panel2.SuspendLayout();
			this.selectElementSplitContainer.SuspendLayout();
			this.treeToolStrip.SuspendLayout();
			this.panelValidation.SuspendLayout();
			this.tabPageAttributes.SuspendLayout();
			this.tabPageImage.SuspendLayout();
			this.groupBoxImageRadio.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
			this.loadingPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer2
			// 
			resources.ApplyResources(this.splitContainer2, "splitContainer2");
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Panel2.Controls.Add(this.elementImageNavigator);
			resources.ApplyResources(this.splitContainer2.Panel2, "splitContainer2.Panel2");
			this.splitContainer2.TabStop = false;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.elementOverview);
			resources.ApplyResources(this.tabPage1, "tabPage1");
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// elementOverview
			// 
			this.elementOverview.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.elementOverview, "elementOverview");
			this.elementOverview.Name = "elementOverview";
			this.elementOverview.ShowScrollBars = true;
			this.elementOverview.TabStop = false;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.elementPropertyGrid);
			resources.ApplyResources(this.tabPage2, "tabPage2");
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// elementPropertyGrid
			// 
			resources.ApplyResources(this.elementPropertyGrid, "elementPropertyGrid");
			this.elementPropertyGrid.Name = "elementPropertyGrid";
			this.elementPropertyGrid.TabStop = false;
			// 
			// elementImageNavigator
			// 
			this.elementImageNavigator.BackColor = System.Drawing.Color.White;
			this.elementImageNavigator.CurrentRoot = null;
			resources.ApplyResources(this.elementImageNavigator, "elementImageNavigator");
			this.elementImageNavigator.Name = "elementImageNavigator";
			this.elementImageNavigator.TabStop = false;
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonChooseOtherElement
			// 
			resources.ApplyResources(this.buttonChooseOtherElement, "buttonChooseOtherElement");
			this.buttonChooseOtherElement.Name = "buttonChooseOtherElement";
			this.buttonChooseOtherElement.UseVisualStyleBackColor = true;
			this.buttonChooseOtherElement.Click += new System.EventHandler(this.buttonChooseDifferentValidationElement_Click);
			// 
			// panelNavigation
			// 
			resources.ApplyResources(this.panelNavigation, "panelNavigation");
			this.panelNavigation.Controls.Add(this.selectElementSplitContainer);
			this.panelNavigation.Name = "panelNavigation";
			// 
			// selectElementSplitContainer
			// 
			resources.ApplyResources(this.selectElementSplitContainer, "selectElementSplitContainer");
			this.selectElementSplitContainer.Name = "selectElementSplitContainer";
			// 
			// selectElementSplitContainer.Panel1
			// 
			this.selectElementSplitContainer.Panel1.Controls.Add(this.treeToolStrip);
			// 
			// selectElementSplitContainer.Panel2
			// 
			this.selectElementSplitContainer.Panel2.Controls.Add(this.splitContainer2);
			this.selectElementSplitContainer.TabStop = false;
			// 
			// treeToolStrip
			// 
			this.treeToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.treeToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonRefresh});
			resources.ApplyResources(this.treeToolStrip, "treeToolStrip");
			this.treeToolStrip.Name = "treeToolStrip";
			// 
			// toolStripButtonRefresh
			// 
			resources.ApplyResources(this.toolStripButtonRefresh, "toolStripButtonRefresh");
			this.toolStripButtonRefresh.Image = global::Ranorex.Controls.Images.Spy_Refresh16;
			this.toolStripButtonRefresh.Name = "toolStripButtonRefresh";
			this.toolStripButtonRefresh.Click += new System.EventHandler(this.toolStripButtonRefresh_Click);
			// 
			// panelValidation
			// 
			resources.ApplyResources(this.panelValidation, "panelValidation");
			this.panelValidation.Name = "panelValidation";
			// 
			// tabPageAttributes
			// 
			this.tabPageAttributes.Controls.Add(this.lvAttr);
			resources.ApplyResources(this.tabPageAttributes, "tabPageAttributes");
			this.tabPageAttributes.Name = "tabPageAttributes";
			this.tabPageAttributes.UseVisualStyleBackColor = true;
			// 
			// lvAttr
			// 
			this.lvAttr.CheckBoxes = true;
			this.lvAttr.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
			resources.ApplyResources(this.lvAttr, "lvAttr");
			this.lvAttr.DragLineVisible = false;
			this.lvAttr.EnableCustomGroupHeader = true;
			this.lvAttr.Scrollable = false;
			this.lvAttr.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvAttr.Name = "lvAttr";
			this.lvAttr.TabStop = false;
			this.lvAttr.UseCompatibleStateImageBehavior = false;
			this.lvAttr.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader2
			// 
			resources.ApplyResources(this.columnHeader2, "columnHeader2");
			// 
			// tabPageImage
			// 
			this.tabPageImage.Controls.Add(this.groupBoxImageRadio);
			resources.ApplyResources(this.tabPageImage, "tabPageImage");
			this.tabPageImage.Name = "tabPageImage";
			this.tabPageImage.UseVisualStyleBackColor = true;
			// 
			// groupBoxImageRadio
			// 
			this.groupBoxImageRadio.Controls.Add(this.radioButtonCompare);
			this.groupBoxImageRadio.Controls.Add(this.radioButtonContains);
			this.groupBoxImageRadio.Controls.Add(this.radioButtonNone);
			resources.ApplyResources(this.groupBoxImageRadio, "groupBoxImageRadio");
			this.groupBoxImageRadio.Name = "groupBoxImageRadio";
			this.groupBoxImageRadio.TabStop = false;
			// 
			// radioButtonCompare
			// 
			resources.ApplyResources(this.radioButtonCompare, "radioButtonCompare");
			this.radioButtonCompare.Name = "radioButtonCompare";
			this.radioButtonCompare.UseVisualStyleBackColor = true;
			// 
			// radioButtonContains
			// 
			resources.ApplyResources(this.radioButtonContains, "radioButtonContains");
			this.radioButtonContains.Name = "radioButtonContains";
			this.radioButtonContains.UseVisualStyleBackColor = true;
			// 
			// radioButtonNone
			// 
			resources.ApplyResources(this.radioButtonNone, "radioButtonNone");
			this.radioButtonNone.Checked = true;
			this.radioButtonNone.Name = "radioButtonNone";
			this.radioButtonNone.TabStop = true;
			this.radioButtonNone.UseVisualStyleBackColor = true;
			// 
			// pictureBoxLogo
			// 
			resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
			this.pictureBoxLogo.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxLogo.Cursor = System.Windows.Forms.Cursors.Default;
			this.pictureBoxLogo.Image = global::Ranorex.Controls.Images.Logo80x24;
			this.pictureBoxLogo.Name = "pictureBoxLogo";
			this.pictureBoxLogo.TabStop = false;
			// 
			// labelHeader
			// 
			resources.ApplyResources(this.labelHeader, "labelHeader");
			this.labelHeader.BackColor = System.Drawing.Color.Transparent;
			this.labelHeader.ForeColor = System.Drawing.Color.White;
			this.labelHeader.Image = global::Ranorex.Controls.Images.Action_Validation16x20;
			this.labelHeader.Name = "labelHeader";
			// 
			// loadTimer
			// 
			this.loadTimer.Interval = 50;
			this.loadTimer.Tick += new System.EventHandler(this.loadTimer_Tick);
			// 
			// loadingPanel
			// 
			this.loadingPanel.BackColor = System.Drawing.SystemColors.Window;
			this.loadingPanel.Controls.Add(this.labelLoading);
			resources.ApplyResources(this.loadingPanel, "loadingPanel");
			this.loadingPanel.Name = "loadingPanel";
			// 
			// labelLoading
			// 
			this.labelLoading.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.labelLoading, "labelLoading");
			this.labelLoading.Name = "labelLoading";
			// 
			// RecorderValidationForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BackgroundImage = global::Ranorex.Controls.Images.TopBarBackground4000x40;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.panelNavigation);
			this.Controls.Add(this.loadingPanel);
			this.Controls.Add(this.labelHeader);
			this.Controls.Add(this.pictureBoxLogo);
			this.Controls.Add(this.panelValidation);
			this.Controls.Add(this.buttonChooseOtherElement);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RecorderValidationForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.FormClosed += new FormClosedEventHandler(this.RecorderValidationForm_FormClosed);
			this.Shown += new System.EventHandler(this.RecorderValidationForm_Shown);
			this.KeyDown += new KeyEventHandler(this.RecorderValidationForm_KeyDown);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
			this.splitContainer2.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.panelNavigation.ResumeLayout(false);
			this.selectElementSplitContainer.Panel1.ResumeLayout(false);
			this.selectElementSplitContainer.Panel1.PerformLayout();
			this.selectElementSplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.selectElementSplitContainer)).EndInit();
			this.selectElementSplitContainer.ResumeLayout(false);
			this.treeToolStrip.ResumeLayout(false);
			this.treeToolStrip.PerformLayout();
			this.panelValidation.ResumeLayout(false);
			this.tabPageAttributes.ResumeLayout(false);
			this.tabPageImage.ResumeLayout(false);
			this.groupBoxImageRadio.ResumeLayout(false);
			this.groupBoxImageRadio.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
			this.loadingPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

        /// <summary>
        /// Chosen by the caller. Host uses the given element; Remote synchronises connected devices
        /// and selects the first mobile app element.
        /// </summary>
        public enum TargetMode
        {
            Host = 0,
            Remote = 1
        }
	}
}
