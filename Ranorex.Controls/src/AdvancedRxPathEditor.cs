namespace Ranorex.Controls
{
	using Button = System.Windows.Forms.Button;
	using CheckBox = System.Windows.Forms.CheckBox;
	using ComboBox = System.Windows.Forms.ComboBox;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;
	using Ranorex.Controls.WinFormsTheme;
	using Ranorex.Core;
	using Ranorex.Core.Data;
	using Ranorex.Core.Path;
	using Ranorex.Libs.PerformanceLogger;

	/// <summary>
	/// Advanced Rx path editor
	/// </summary>
	public class AdvancedRxPathEditor : UserControl
	{
		/// <summary>Describes what caused the path to change.</summary>
		public enum PathChangeReason
		{
			/// <summary>A checkbox was enabled or disabled.</summary>
			CheckStateChanged,
			/// <summary>A combobox value was manually changed.</summary>
			ComboValueChanged,
			/// <summary>Return key was pressed in a combobox.</summary>
			ReturnKeyPressed,
			/// <summary>The whole path was replaced.</summary>
			PathSet,
		}

		/// <summary>
		/// Status of the element search run by this editor.
		/// </summary>
		public enum VerifyResultStatus
		{
			Nothing,
			/// <summary>
			/// Set while the search runs.
			/// </summary>
			Busy,
			/// <summary>
			/// Exactly one element matched.
			/// </summary>
			Ok,
			/// <summary>
			/// More than one element matched.
			/// </summary>
			Warning,
			/// <summary>
			/// No element matched, or the search was aborted.
			/// </summary>
			Error,
		}

		/// <summary>
		/// Path change event args
		/// </summary>
		public class PathChangedEventArgs : EventArgs
		{
			/// <summary>
			/// Gets or sets the reason why the path has changed
			/// </summary>
			public PathChangeReason ChangeReason { get; set; }
		}

		/// <summary>
		/// Delegate for the PathChanged event
		/// </summary>
		public delegate void PathChangedEventHandler (
			object sender, PathChangedEventArgs args);

		/// <summary>
		/// Fires when the user has finished modifying the value (tabs out of a modified comboBox)
		/// </summary>
		public event PathChangedEventHandler PathChanged;

		/// <summary>
		/// Fires whenever the status text is changed by this editor.
		/// Use this event to update an output panel.
		/// </summary>
		public event EventHandler StatusChanged;

		/// <summary>
		/// Fires, when the user wants to shift focus e.g. in order to execute an advanced check.
		/// The sender will be the combo box cbRight that fired the event.
		/// </summary>
		public event EventHandler RequestFocusChange;

		/// <summary>
		/// Creates a new editor.
		/// </summary>
		public AdvancedRxPathEditor ()
		{
			SetStyle (ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle (ControlStyles.ResizeRedraw, true);
			InitializeComponent ();
			
			worker = new GuiWorker (this);
			worker.Started += worker_Started;
			worker.DoWork += worker_DoWork;
			worker.Completed += worker_Completed;
			worker.Aborted += worker_Aborted;
			panel.Resize += panel_Resize;
		}

		/// <summary>
		/// Gets or sets whether the element referenced by the root element is available.
		/// </summary>
		public bool RootElementAvailable
		{
			get { return rootElementAvailable; }
			set { rootElementAvailable = value; }
		}

		/// <summary>
		/// Gets the list of current elements matching the RX path in the current location step.
		/// Is empty if the search has not run yet.
		/// </summary>
		public IList<Element> CurrentElements
		{
			get
			{
				// make list copy so this can't modify the internal list
				if (currentElements == null)
					return new List<Element>();
				// A copy on every call; an empty list before the first search.
				return new List<Element>(currentElements);
			}
		}

		/// <summary>
		/// Gets the status text set by this editor, e.g. to show when elements were found or when waiting for the background worker.
		/// </summary>
		public string StatusText { get; private set; }
		
		/// <summary>
		/// Gets the current VerifyResultStatus - correct states for this editor are OK, WARNING, ERROR and BUSY
		/// </summary>
		public VerifyResultStatus StatusLevel { get; set; }

		/// <summary>
		/// Gets or sets whether the control is allowed to run worker tasks (currently only found element text - other functionality might be added in the future)
		/// </summary>
		public bool EnableElementWorker
		{
			get { return enableElementWorker; }
			set { enableElementWorker = value; }
		}
		
		/// <summary>
		/// Gets or sets the data provider for the editor.
		/// </summary>
		public IDataProvider DataProvider { get; set; }

		/// <summary>
		/// The base path of the current path.
		/// </summary>
		public RxPath BasePath
		{
			get { return basePath; }
			set { basePath = value; }
		}

		/// <summary>
		/// Gets the current location step index
		/// </summary>
		public int LocationStepIndex 
		{
			get { return index; }
		}
		
		/// <summary>
		/// Gets or sets the root element used to query the RxPath nodes
		/// </summary>
		[Browsable (false)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public Element RootElement
		{
			get
			{
				// if there is a root element, use it, otherwise use the host element
				return rootElement ?? ((IAdapter)Host.Current).Element;
			}
			
			set 
			{
				rootElement = value;
				// Assigning null marks the root as unavailable, so the search returns empty lists.
				rootElementAvailable = value != null;
			}
		}

		/// <summary>
		///  Index of the location step at which no element could be found, or -1.
		/// </summary>
		public int EmptySetLocationStepIndex 
		{
			get { return emptySetLocationStepIndex; }
		}

		/// <summary>
		/// Path to be edited.
		/// </summary>
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public RxPath Path 
		{
			get { return path; }
			set
			{
				path = value;
				// Replacing the path always returns to its first step.
				index = 0;
				UpdateFromPath (true);
			}
		}

		/// <summary>
		/// Gets the absolute path.
		/// </summary>
		public RxPath AbsolutePath
		{
			get 
			{
				// The returned path is a fresh concatenation with the absolute flag set.
				RxPath clonedPath = RxPath.Concat (basePath, path);
				clonedPath.IsAbsolute = true;
				return clonedPath;
			}
		}
		
		/// <summary>
		/// Updates the predicate UI from the current RxPath
		/// </summary>
		public void UpdateFromCurrentPath ()
		{
			// don't update if we aren't allowed to update, because we are in the middle of updating already
			if (updating)
				return;
			
			UpdateStepFromGui (true, PathChangeReason.PathSet);
		}
		
		/// <summary>
		/// Sets the current location step index
		/// </summary>
		public void SetLocationStepIndex(int index, bool runWorker)
		{
			this.index = index;
			UpdateFromPath (runWorker);
		}

		/// <summary>
		/// Sets all necessary properties from the given values, so the execution of update will only have to run once at the end.
		/// </summary>
		public void SetPaths(RxPath path, RxPath basePath, Element rootElement, int index, bool runWorker)
		{
			// Without a root element, the host element is used.
			this.RootElement = rootElement ?? ((IAdapter)Host.Current).Element;
			// An index of -1 selects the last step of the path.
			this.index = index != -1 ? index : (path != null ? path.Length - 1 : 0);
			
			// make sure that the path is cloned, because this control will modify it
			this.path = (RxPath)path.Clone();
			this.basePath = basePath == null ? (RxPath)RxPath.Root.Clone() : (RxPath)basePath.Clone();
			
			// shorten the path by removing the base path (this is the above set field path, not the optional argument path) 
			if (this.basePath.Length > 0 && this.basePath.IsPrefixOf (this.path))
			{
				this.path = RxPath.RemovePrefix (this.path, this.basePath, false);
				this.index -= this.basePath.Length;	
			}
			
			UpdateFromPath (runWorker);
		}
		
		/// <summary>
		/// Creates the control on load.
		/// </summary>
		/// <param name="e">OnLoad event arguments</param>
		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad (e);
			
			// Create the handle, so the child controls belong to this thread
			CreateControl ();
		}
		
		private static void AddRowsFromFuncs ()
		{
			// no funcs yet
		}
		
		private static ComparisonPredicate CreateIndexPred ()
		{
			return new ComparisonPredicate (
				ComparisonOperator.Index,
				new ConstantOperand ("0", false, true, false),
				null
			);
		}
	
		private static string GetAttributeTooltip (Element elem, string attrName)
		{
			// The first capability that declares the attribute name provides the tooltip. Returns
			// "" when none does.
			foreach (Capability ecap in elem.Capabilities) 
			{
				foreach (AttributeDescriptor ead in ecap.Attributes.Values) 
				{
					if (ead.Name == attrName)
						return GetAttributeTooltip (ecap, ead);
				}
			}
			
			return "";
		}
		
		private static string GetAttributeTooltip (Capability ecap, AttributeDescriptor ead)
		{
			// Format: "Capability.Attribute: description".
			return ecap.DisplayName + "." + ead.DisplayName + ": " + ead.Description;
		}
		
		// cb.Text must be modified before calling this, because the text is checked
		private static void AddComboItems (VarComboBox cb, IList<string> items)
		{
			cb.BeginUpdate ();
			
			// the tag of the combo box should contain the PredRow obj
			PredRow row = cb.Tag as PredRow;
			foreach (string s in items)
			{
				bool add = true;
				// Duplicates are skipped case-insensitively, including values added earlier in
				// this loop. Example: with "OK" present, "ok" is not added.
				foreach (var item in cb.Items)
				{
					// ignore item, if the same text is already in there
					if (item.ToString ().ToLowerInvariant () == s.ToLowerInvariant ())
					{
						add = false;
						break;
					}
				}
				
				if (add)
					cb.Items.Add (s);
			}

			if (row != null)
				UpdateRightLabel (cb, row);
			
			cb.EndUpdate ();
		}
		
		private static void UpdateRightLabel (VarComboBox cb, PredRow row)
		{
			// With more than one distinct text item, the label shows the count, e.g. "(3 distinct
			// values)".
			row.LabelRight.Text = cb.TextItemCount > 1 ? "(" + cb.TextItemCount.ToString () + " distinct values)" : PredRow.MapValueLabelText (cb.Text);			
		}
		
		private static string GetOperandValue (ISimpleOperand operand, out bool isNonEditable)
		{
			// The out flag is true only for operand types that are not handled above. A null
			// operand returns null.
			isNonEditable = false;
			if (operand is AttributeValueOperand)
				return ((AttributeValueOperand)operand).AttributeName;
			if (operand is ConstantOperand)
				return ((ConstantOperand)operand).StringValue;
			if (operand is RegexOperand)
				return ((RegexOperand)operand).GetRegexString ();
			if (operand is VarValueOperand)
				return operand.ToString ();
			if (operand is NodeFuncValueOperand)
				return operand.ToString ();
			
			isNonEditable = true;
			return operand == null ? null : operand.ToString ();
		}
		
		private static void SetOperandValue (ISimpleOperand operand, string text)
		{
			if (operand is ConstantOperand)
			{
				((ConstantOperand)operand).StringValue = text;
			}
			if (operand is RegexOperand)
			{
				((RegexOperand)operand).SetValue (text, false, true, false);
			}
			if (operand is VarValueOperand)
			{
				((VarValueOperand)operand).VarName = text;
			}
			if (operand is NodeFuncValueOperand)
			{
				// A blank function name is stored as "null()".
				if (text == null || text.Trim () == string.Empty)
					((NodeFuncValueOperand)operand).FuncName = "null()";
				else
					((NodeFuncValueOperand)operand).FuncName = text;
			}
		}
		
		private static int GetOpComboIndex (ComparisonPredicate cp)
		{
			int opIndex = 0;
			// Operators not listed map to 0 (Equal).
			switch (cp.op)
			{
				case ComparisonOperator.Equal: opIndex = 0; break;
				case ComparisonOperator.Like: opIndex = 1; break;
				case ComparisonOperator.NotEqual: opIndex = 2; break;
				case ComparisonOperator.NotLike: opIndex = 3; break;
				case ComparisonOperator.GreaterThan: opIndex = 4; break;
				case ComparisonOperator.GreaterOrEqual: opIndex = 5; break;
				case ComparisonOperator.LessOrEqual: opIndex = 6; break;
				case ComparisonOperator.LessThan: opIndex = 7; break;
			}
			
			return opIndex;
		}
		
		private static void FillComboBox (string textValue, VarComboBox cbRight)
		{
			// left value must not be empty
			// added empty left check since selection of empty value breaks keyboard-path-edit mechanism
			if (!string.IsNullOrEmpty (textValue))
			{
				// added to support variables
				if (textValue [0] != '$' || !cbRight.SelectVariable (textValue.Substring (1)))
				{
					// do not use plain empty, use the null value representation.
					if (!ReferenceEquals (NullValue, textValue))
					{
						cbRight.Items.Add (textValue);
					}
					else
					{
						cbRight.Items.Add (new NullValueItem ());
					}
					
					cbRight.SelectComboItem (textValue);
				}
			}
		}
		
		private static ComparisonOperator GetOperator (int index)
		{
			switch (index)
			{
				case 0: return ComparisonOperator.Equal;
				case 1: return ComparisonOperator.Like;
				case 2: return ComparisonOperator.NotEqual;
				case 3: return ComparisonOperator.NotLike;
				case 4: return ComparisonOperator.GreaterThan;
				case 5: return ComparisonOperator.GreaterOrEqual;
				case 6: return ComparisonOperator.LessOrEqual;
				case 7: return ComparisonOperator.LessThan;
			}
			
			// Any index outside 0..7, including -1 for no selection, yields Equal.
			return ComparisonOperator.Equal;
		}
		
		private void EnsureCreateAttrCapMap ()
		{
			if (!initLate)
				return;
			
			// use dictionary for faster lookup of corresponding capability objects
			attrToCapMap = new Dictionary <string, List <Capability>>();
			// Each attribute name maps to every capability that declares it.
			foreach (var pair in ElementEngine.Instance.Capabilities)
			{
				// exclude controlnet11 since it is a fallback capability
				if (pair.Value.Name == "controlnet11")
					continue;
				
				foreach (var attrPair in pair.Value.Attributes)
				{
					List <Capability> capList;
					if (!attrToCapMap.TryGetValue (attrPair.Value.Name, out capList))
					{
						attrToCapMap [attrPair.Value.Name] = new List <Capability>();
					}
					
					attrToCapMap [attrPair.Value.Name].Add(pair.Value);
				}
			}
			
			initLate = true;
		}
		
		private void panel_Resize (object sender, EventArgs e)
		{
			int usableWidth = GetUsableWidth ();
			// lastWidth starts at -1, so the first resize always relays out.
			if (usableWidth == lastWidth)
				return;
			
			foreach (object o in panel.Controls)
			{
				ExpandableContainer expandable = o as ExpandableContainer;
				if (expandable != null)
				{
					expandable.Width = panel.Width - 16;
				}
			}
			
			foreach (Control c in panel.Controls)
				c.SuspendLayout();
			
			foreach (PredRow row in rows)
				row.Layout (-1, usableWidth);
			
			foreach (Control c in panel.Controls)
				c.ResumeLayout();
			
			lastWidth = usableWidth;
		}
		
		private void OnPathChanged (PathChangeReason reason)
		{
			if (PathChanged != null)
			{
				// Exceptions from PathChanged handlers are swallowed.
				try
				{
					PathChanged?.Invoke (this, new PathChangedEventArgs {ChangeReason = reason});
				}
				catch (Exception)
				{
				}
			}
		}
		
		private void OnStatusChanged (string newStatusText, VerifyResultStatus resultStatus)
		{
			StatusText = newStatusText;
			StatusLevel = resultStatus;
			// Exceptions from StatusChanged handlers are logged as warnings, not rethrown.
			try
			{
				StatusChanged?.Invoke (this, EventArgs.Empty);
			}
			catch (Exception e)
			{
				logger.Warn (()=>"StatusChanged failed: " + e?.ToString());
			}
		}
		
		private void worker_Aborted (object sender, EventArgs e)
		{
			OnStatusChanged (Properties.Resources.RxPathEditorSearchAborted, VerifyResultStatus.Error);
		}
		
		private void worker_Completed (object sender, EventArgs e)
		{
			// Null means no search results are available, so rows and status stay as they are.
			if (currentElements == null)
				return;
			
			AddOrUpdateRowsFromCurrentElements ();
			
			if (currentElements.Count == 0)
			{
				OnStatusChanged (Properties.Resources.RxPathEditorNoElementsFound, VerifyResultStatus.Error);
			}
			else if (currentElements.Count >= 1)
			{
				bool one = currentElements.Count == 1;
				
				OnStatusChanged (
					(one ? Properties.Resources.RxPathEditorOneElement : string.Format (Properties.Resources.RxPathEditorMultipleElement, currentElements.Count)) + Properties.Resources.RxPathEditorFoundForSelection,
					one ? VerifyResultStatus.Ok : VerifyResultStatus.Warning);
			}
		}
		
		private void worker_DoWork (object sender, EventArgs e)
		{
			// nothing to search without a root element
			if (!rootElementAvailable)
			{
				// Empty lists mean the search finished without results.
				currentElements = new List <Element> ();
				currentAutoCompleteElements = new List <Element> ();
				return;
			}
			
			using (Performance.ThreadScope(LayoutLw, "RxPathEditor.DoWork", null))
			using (new CacheSessionContext ())
			{
				// first find the element that corresponds to the partially formed path
				IList <Element> elements = RootElement.Find (currentPrefixPath);
				
				// do a search using always-true last step for autocomplete suggestions
				IList <Element> autocompleteElements = RootElement.Find (currentPrefixAutoCompletePath);
				
				// find one specific element for the whole path
				Element elem;
				RxPath foundPath = (RxPath)path.Clone ();
				foundPath.DataProvider = DataProvider;
				bool elemFound = RootElement.TryFindSingle (foundPath, out elem);
				
				// query attributes for all found elements
				List <Ranorex.Core.Path.AttributeCollection> tempAttrs = new List<Ranorex.Core.Path.AttributeCollection> ();
				// Autocomplete attributes are added before the prefix attributes, in the same
				// order as totalElements below.
				foreach (Element autocompleteElem in autocompleteElements)
				{
					// get a copy of the attributes
					tempAttrs.Add (PathUtil.GetSortedAttributes (autocompleteElem, true, false));						
				}
				
				foreach (Element elemInstance in elements)
				{
					tempAttrs.Add (PathUtil.GetSortedAttributes (elemInstance, false, true));
				}
				
				// store the values of the attributes for the current elements
				elemAttributeCache = tempAttrs;

				// get all elements which have attributes that can be autocompleted
				var totalElements = new List<Element> (autocompleteElements);
				totalElements.AddRange (elements);
				currentElements = elements;
				currentAutoCompleteElements = totalElements;
								
				int index = foundPath.Length - 1;
				// False only when nothing was found and foundPath has no steps.
				rootElementAvailable = elements.Count == 0 ? index >= 0 : true;
				
				// An invalid root clears the failing-step index and marks the root unavailable.
				if(!RootElement.Valid )
				{   // if RootElement is invalid, there is nothing to do 
					emptySetLocationStepIndex = -1;
					rootElementAvailable = false;
					return;
				}
				
				// If the path exists, return. Set rootElement available to true
				if (elemFound)
				{
					emptySetLocationStepIndex = -1;
					rootElementAvailable = true;
					return;
				}
				
				// the path was not found: find the step at which the search fails
				if (!elemFound)
				{
					// Drops the last location step until the shortened path finds an element.
					// emptySetLocationStepIndex ends at the last step removed. Example: a 4-step
					// path that resolves only with its first 2 steps removes index 3, then index
					// 2, and stops at 2. If even the empty path fails, it ends at 0.
					while (index >= 0)
					{
						// Remove the last LocationStep of the foundPath until an element is found or index <0
						Element foundElement;
						if( RootElement.TryFindSingle (foundPath, out foundElement) )
						{ // An element for this foundPath is found, break the while loop
							break;
						}
						
						emptySetLocationStepIndex = index;
						rootElementAvailable = index >= 0;
						foundPath.LocationSteps.RemoveAt (index--);
					}
				}
			}
		}
		
		private void worker_Started (object sender, EventArgs e)
		{
			OnStatusChanged (Properties.Resources.RxPathEditorSearching, VerifyResultStatus.Busy);
		}
		
		private void UpdateFromPath (bool runWorker)
		{
			// Does nothing unless index lies inside the path and both paths are set.
			if (basePath == null || path == null || path.Length == 0 || index < 0 || index >= path.Length)
				return;
			
			EnsureCreateAttrCapMap ();
			
			step = path.LocationSteps [index];
			
			if (RxPath.ConvertToCanonicalAndChain(step.Predicates) == null)
			{
				toolTip.RemoveAll ();
				ControlsUtil.ClearControlCollection (panel.Controls, true);
				Label msg = new Label
				{
					Margin = new Padding (8),
					AutoSize = true,
					Text = "The expression in this step cannot be edited here, because it contains a custom predicate expression with nested and/or expressions.",
				};
				
				panel.Controls.Add (msg);
				rows.Clear ();
				
				// reset all member variables
				currentElements = null;
				currentAutoCompleteElements = null;
				currentPrefixPath = RxPath.GetPrefixPath (path, index + 1);
				currentPrefixAutoCompletePath = currentPrefixPath;
				
				// Here the search runs whenever it is enabled, regardless of runWorker.
				if (enableElementWorker && worker != null)
				{
					// worker is null in preview
					worker.Run (true);
				}
				
				OnStatusChanged (Properties.Resources.RxPathEditorIdle, VerifyResultStatus.Ok);
				return;
			}

			// Set so events from the controls created below do not write back into the step.
			updating = true;
			try 
			{
				panel.SuspendLayout ();
				toolTip.RemoveAll ();
				ControlsUtil.ClearControlCollection (panel.Controls, true);
				
				if (path != null)
				{
					// reset list of attributes, because a new prefix is under investigation
					currentElements = null;
					currentAutoCompleteElements = null;
					currentPrefixPath = RxPath.GetPrefixPath (path, index + 1);
					currentPrefixAutoCompletePath = (RxPath)currentPrefixPath.Clone ();
					
					// decide from the last step whether the search should run
					LocationStep lastStep = currentPrefixPath.LocationSteps [currentPrefixPath.LocationSteps.Count - 1];
					// Decides whether to search from the last prefix step. Ancestor runs with the
					// any node test or when the step is not optional. Descendant and Child run
					// only with the any node test. Every other axis always runs.
					bool shouldRunWorker = (lastStep.Axis == Axis.Ancestor && (lastStep.NodeTest == NodeTest.NameAll || lastStep.Optional == false));
					
					if (lastStep.Axis != Axis.Descendant && lastStep.Axis != Axis.Child && lastStep.Axis != Axis.Ancestor)
					{
						shouldRunWorker = true;
					}
					
					if (lastStep.Axis == Axis.Descendant || lastStep.Axis == Axis.Child)
					{
						// force the worker to run if there is an 'any' node test
						if (lastStep.NodeTest == NodeTest.NameAll)
						{
							shouldRunWorker = true;
						}
					}
										
					// create a step for attribute autocomplete by making this last path element always true
					int unbracketedParentIndex = currentPrefixAutoCompletePath.Length - 1;
					if (unbracketedParentIndex >= 0)
					{
						// The last step loses its optional flag and all predicates, so this path
						// returns every element at that step for value suggestions, whatever the
						// current conditions are.
						currentPrefixAutoCompletePath.LocationSteps[unbracketedParentIndex].Optional = false;
						currentPrefixAutoCompletePath.LocationSteps[unbracketedParentIndex].Predicates.Clear();
						currentPrefixAutoCompletePath.DataProvider = DataProvider;
					}

					currentPrefixPath.DataProvider = DataProvider;
					rows.Clear ();
					AddRowsFromPredicates ();
					AddRowsFromNodeTestCapName ();
					AddRowsFromFuncs ();
					
					if (runWorker && enableElementWorker && shouldRunWorker && worker != null)
					{
						// worker is null in preview
						worker.Run (true);
					}
				}
			}
			finally 
			{
				panel.ResumeLayout ();
				updating = false;
			}
		}
		
		private void AddRowsFromPredicates ()
		{
			IList<ComparisonPredicate> cpreds = RxPath.ConvertToCanonicalAndChain (step.Predicates);
			if (cpreds == null)
				return;
			
			List <KeyValuePair<string, PredRow>> rowsToAdd = new List <KeyValuePair<string, PredRow>> ();
			
			// special handling: the first predicate (if any) must be an index predicate
			if (cpreds.Count == 0 || cpreds [0].op != ComparisonOperator.Index)
			{
				CheckBox indexRowChk = CreateLeftCheckBox ("index", false, SystemColors.ControlText);
				VarComboBox indexRowVarBox = CreateRightComboBox ("1", true);
				PredRow row = new PredRow (
					indexRowChk,
					null,
					indexRowVarBox,
					CreateVarButton (),
					CreateIndexPred (), // we are only interested in index predicates
					string.Empty,
					DataProvider,
					false)
				{
					IsSpecialRow = true
				};
				
				rowsToAdd.Add (new KeyValuePair <string, PredRow> ("General", row));
				rows.Add (row);
			}
			
			bool controlEnabledExists = false;
			bool controlVisibleExists = false;
			
			foreach (ComparisonPredicate cp in cpreds)
			{
				bool leftIsEditable = false, rightIsEditable = false;
				string leftValue = GetOperandValue (cp.left, out leftIsEditable);
				string rightValue = GetOperandValue (cp.right, out rightIsEditable);
				int usableWidth = GetUsableWidth ();
				
				PredRow row = null;
				// Only the first predicate may be a special row (index, search, label, unique id);
				// later ones always become attribute rows.
				if (cpreds.IndexOf (cp) == 0)
				{
					// only the first predicate may be one of the special predicates
					VarComboBox cbRight;
					if (cp.op == ComparisonOperator.Index)
					{
						// index handling
						CheckBox chk = CreateLeftCheckBox ("index", cp.op == ComparisonOperator.Index, SystemColors.ControlText);
						cbRight = CreateRightComboBox (cp.op == ComparisonOperator.Index ? leftValue : string.Empty, true);
						row = new PredRow (
							chk,
							null,
							cbRight,
							CreateVarButton (),
							cp.op == ComparisonOperator.Index ? cp : CreateIndexPred (), // we are only interested in index predicates
							leftValue,
							DataProvider,
							leftIsEditable)
						{
							IsSpecialRow = true
						};
						
						rowsToAdd.Add (new KeyValuePair <string, PredRow> ("General", row));
						rows.Add (row);
					}
					
					if (cp.op == ComparisonOperator.RegexMatchPrefix)
					{
						// search handling
						CheckBox chk = CreateLeftCheckBox ("Search", true, SystemColors.ControlText);
						cbRight = CreateRightComboBox (leftValue, false);
						row = new PredRow (
							chk,
							null,
							cbRight,
							null,
							cp,
							leftValue,
							DataProvider,
							leftIsEditable)
						{
							IsSpecialRow = true
						};
						
						rowsToAdd.Add (new KeyValuePair <string, PredRow> ("General", row));
						rows.Add (row);
					}
					else if (cp.op == ComparisonOperator.EndsWith)
					{	// label handling
						CheckBox chk = CreateLeftCheckBox ("Label", true, SystemColors.ControlText);
						cbRight = CreateRightComboBox (leftValue, false);
						row = new PredRow (
							chk,
							null,
							cbRight,
							null,
							cp,
							leftValue,
							DataProvider,
							leftIsEditable)
						{
							IsSpecialRow = true
						};
						
						rowsToAdd.Add (new KeyValuePair <string, PredRow> ("General", row));
						rows.Add (row);
					}
					else if (cp.op == ComparisonOperator.UniqueId)
					{
						// Unique id Handling
						CheckBox chk = CreateLeftCheckBox ("Unique Id", true, SystemColors.ControlText);
						cbRight = CreateRightComboBox (leftValue, true);
						row = new PredRow (
							chk,
							null,
							cbRight,
							CreateVarButton (),
							cp,
							leftValue,
							DataProvider,
							leftIsEditable)
						{
							IsSpecialRow = true
						};
						
						rowsToAdd.Add (new KeyValuePair <string, PredRow> ("General", row));
						rows.Add (row);
					}
				}
				
				if (cp.op != ComparisonOperator.RegexMatchPrefix && cp.op != ComparisonOperator.EndsWith && cp.op != ComparisonOperator.UniqueId && cp.op != ComparisonOperator.Index)
				{
					// use pretty generic functions to create rows
					int opIndex = GetOpComboIndex (cp);
					
					Button button = CreateVarButton ();
					CheckBox chk = CreateLeftCheckBox (leftValue, true, SystemColors.ControlText);
					ComboBox cbOp = CreateOpComboBox (opIndex);
					VarComboBox cbRight = CreateRightComboBox (rightValue, true);
	
					// find the capability group this attribute belongs to -> check the global map
					string capName = null;
					List <Capability> capList;
					// Group lookup tries, in order: a non-role capability whose name or short name
					// equals the node test name, then any capability matching that way, then the
					// first capability declaring the attribute. It only applies when the node test
					// is Any.
					if (step.NodeTest == NodeTest.NameAll && attrToCapMap.TryGetValue (leftValue, out capList))
					{
						// we've found at least one capability to belong to
						string nameTest = step.NodeTestName;

						// try to find one of the caps for which the short name or name matches the node test name,
						// but excluding roles
						foreach (Capability cap in capList)
						{
							if (cap is Role)
								continue;
							if (cap.ShortName == nameTest || cap.Name == nameTest)
							{
								capName = cap.DisplayName;
								break;
							}
						}
						
						if (capName == null)
						{
							// try again, and this time allow the capability to be a role
							foreach (Capability cap in capList)
							{
								if (cap.ShortName == nameTest || cap.Name == nameTest)
								{
									capName = cap.DisplayName;
									break;
								}
							}
						}
						
						if (capName == null && capList.Count > 0)
						{
							// last resort - just select the first thing in the list
							capName = capList [0].DisplayName;
						}
	
					}
					
					// Attributes without a capability go to "General" for enabled and visible, and
					// to "Custom" otherwise.
					if (capName == null)
					{
						if (leftValue == "enabled" || leftValue == "visible")
						{
							capName = "General";
						}
						else
						{
							capName = "Custom";
						}
					}
					
					if (leftValue == "enabled")
						controlEnabledExists = true;
					
					if (leftValue == "visible")
						controlVisibleExists = true;
					
					row = new PredRow (chk, cbOp, cbRight, button, cp, rightValue, DataProvider, rightIsEditable);
					
					if (rightValue != null && rightValue != NullValue)
					{
						if (leftValue == "enabled" || leftValue == "visible")
						{
							AddComboItems (cbRight, new string[] { "True", "False"});
						}
						else
						{
							AddComboItems (cbRight, new string[] { rightValue });
						}
					}

					rowsToAdd.Add(new KeyValuePair<string, PredRow>(capName, row));
					
					// put the value at the keys
					string predKey = rightValue ?? leftValue;
					row.CachedAttributeValues [predKey] = predKey;
					rows.Add (row);
					
				}
			}
			
			// add these only to ensure they are at the bottom of the list and for "General" purposes
			if (cpreds.Count == 0 || (cpreds[0].op != ComparisonOperator.Index && cpreds[0].op != ComparisonOperator.RegexMatchPrefix && cpreds[0].op != ComparisonOperator.EndsWith && cpreds[0].op != ComparisonOperator.UniqueId))
			{
				// required before element has been selected to update gui
				// defaults get deactivated after getting the actual element
				if (!controlVisibleExists)
				{
					CheckBox chk = CreateLeftCheckBox ("visible", false, SystemColors.ControlText);
					ComboBox cbOp = CreateOpComboBox (0);
					VarComboBox cbRight = CreateRightComboBox ("True", true);
					PredRow row = new PredRow (chk, cbOp, cbRight, CreateVarButton (), null, "True", DataProvider, false);
					cbRight.Items.Add ("False");
					rowsToAdd.Add (new KeyValuePair <string, PredRow> ("General", row));
					rows.Add (row);
				}
				
				// required before element has been selected to update gui
				// "enabled" defaults get deactivated after getting the actual element
				if (!controlEnabledExists)
				{
					CheckBox chk = CreateLeftCheckBox ("enabled", false, SystemColors.ControlText);
					ComboBox cbOp = CreateOpComboBox (0);
					VarComboBox cbRight = CreateRightComboBox ("True", true);
					PredRow row = new PredRow (chk, cbOp, cbRight, CreateVarButton (), null, "True", DataProvider, false);
					cbRight.Items.Add ("False");
					rowsToAdd.Add (new KeyValuePair <string, PredRow> ("General", row));
					rows.Add (row);
				}
			}
			
			// add all rows with their headers
			AddAndGroupRows (rowsToAdd);
		}
		
		private void AddAndGroupRows (List <KeyValuePair<string, PredRow>> rowsToAdd)
		{
			// query which header panels already exist and find max y-position for them
			Dictionary <string, ExpandableContainer> dict = new Dictionary <string, ExpandableContainer>();
			Dictionary <string, int> elementHeightDict = new Dictionary<string, int>();

			foreach (Control c in panel.Controls)
			{
				// check type
				ExpandableContainer group = c as ExpandableContainer;
				// null if c is a regular control
				if (group == null)
					continue;
				
				// add group
				dict [group.HeaderText] = group;

				// find max y-position of panel children
				int y = 20;
				foreach (Control myChild in group.Controls)
					y = Math.Max (y, myChild.Bottom);

				y += 4;
				// store the y-position for later
				elementHeightDict [group.HeaderText] = y;
			}
			
			panel.SuspendLayout ();
			
			// don't re-layout each iteration, but only when all controls were added
			int usableWidth = GetUsableWidth ();
			
			Dictionary <ExpandableContainer, List<Control>> pairs = new Dictionary<ExpandableContainer, List<Control>> ();
			
			// add new rows and group panels if needed
			foreach (KeyValuePair<string, PredRow> pair in rowsToAdd)
			{
				ExpandableContainer group = null;
				
				if (!dict.TryGetValue (pair.Key, out group))
				{
					// no header panel with this name exists: create it and add it
					group = new ExpandableContainer {
						HeaderBackColor = WinFormsThemeManager.PathEditorHeaderBack.Color,
						BackColor = WinFormsThemeManager.PathEditorBack.Color,
						HeaderTextColor = WinFormsThemeManager.PathEditorHeaderText.Color,
						HeaderText = pair.Key
					};
								
					dict [pair.Key] = group;
					// New groups start their first row at LayoutRowHeight; each added row moves
					// the next one down by 24. Example: 24, 48, 72.
					elementHeightDict [pair.Key] = LayoutRowHeight;
					panel.Controls.Add (group);
					group.Width = panel.Width - 16;
				}
			}
			
			// sort before inserting
			rowsToAdd.Sort ((KeyValuePair<string, PredRow> a, KeyValuePair<string, PredRow> b) => {
				return string.Compare (a.Value.CbLeft.Text, b.Value.CbLeft.Text, StringComparison.Ordinal);
			});
			
			foreach (KeyValuePair <string, PredRow> pair in rowsToAdd)
			{
				// add to existing panel (either new panel or existing panel)
				ExpandableContainer group = dict [pair.Key];
				
				List <Control> controls = new List <Control> ();
				if (pair.Value.CbLeft != null)
					controls.Add (pair.Value.CbLeft);
				if (pair.Value.CbRight != null)
					controls.Add (pair.Value.CbRight);
				if (pair.Value.CbOp != null)
					controls.Add (pair.Value.CbOp);
				if (pair.Value.LabelRight != null)
					controls.Add (pair.Value.LabelRight);
				if (pair.Value.LabelOp != null)
					controls.Add (pair.Value.LabelOp);
				if (pair.Value.VarButton != null)
					controls.Add (pair.Value.VarButton);
				
				// A group is expanded whenever it receives at least one checked row.
				if (pair.Value.CbLeft.Checked)
				{
					// expand the group when adding a row which represents a checked predicate
					group.Expanded = true;
				}
				
				// add and relayout
				pair.Value.Layout (elementHeightDict [pair.Key], usableWidth);
				elementHeightDict [pair.Key] = elementHeightDict [pair.Key] + LayoutRowHeight;
				
				// collect the controls per group
				if (pairs.ContainsKey (group))
				{
					pairs [group].AddRange (controls);
				}
				else
				{
					pairs [group] = controls;
				}
			}
			
			foreach (KeyValuePair <ExpandableContainer, List<Control>> pair in pairs)
			{
				pair.Key.SuspendLayout ();
				
				// put controls in panel
				pair.Key.Controls.AddRange (pair.Value.ToArray ());
				pair.Key.ResumeLayout ();
			}
			
			panel.ResumeLayout ();
		}
		
		private ComparisonPredicate CreateUidPred ()
		{
			return new ComparisonPredicate (
				ComparisonOperator.UniqueId,
				new ConstantOperand ("", false, false, false),
				null
			);
		}
		
		private ComparisonPredicate CreateSearchPred ()
		{
			return new ComparisonPredicate (
				ComparisonOperator.RegexMatchPrefix,
				new ConstantOperand ("", false, false, false),
				null
			);
		}
		
		private int GetUsableWidth ()
		{
			// compensate some space
			return panel.Width - 16 - 20;
		}
		
		// sets right combo boxes anew
		private void AddOrUpdateRowsFromCurrentElements ()
		{
			IList <Element> autocompElements = currentAutoCompleteElements;
			if (autocompElements == null)
			{
				// the worker hasn't run yet
				return;
			}
			
			if (step == null || (step.Predicates != null && RxPath.ConvertToCanonicalAndChain (step.Predicates) == null))
				return;
					
			try 
			{
				panel.SuspendLayout ();
				updating = true;
				SuspendAllComboLayouts ();
				
				// At most MaxResultElemCount (100) elements feed the suggestions.
				if (autocompElements.Count > MaxResultElemCount)
				{
					// take first n elements only
					List <Element> tmp = new List<Element> ();
					int i = 0;
					while (i < MaxResultElemCount)
					{
						tmp.Add (autocompElements [i++]);
					}
					autocompElements = tmp;
				}
				
				// collect appends for each VarComboBox, then add range
				Dictionary <VarComboBox, List <string>> appends = new Dictionary<VarComboBox, List<string>> ();
				
				int j = 0;
				// new rows with their group names
				List <KeyValuePair<string, PredRow>> rowsToAdd = new List <KeyValuePair<string, PredRow>>();
				
				Element firstElement = currentElements.Count > 0 ? currentElements[0] : null;
				
				foreach (Element el in autocompElements)
				{
					// elemAttributeCache is filled in the same order as
					// currentAutoCompleteElements (autocomplete results first, then prefix
					// results), so j pairs each element with its own attributes. Keeping only the
					// first MaxResultElemCount elements keeps that pairing, because it drops
					// entries from the end.
					Ranorex.Core.Path.AttributeCollection attrs = elemAttributeCache [j];
					if (attrs == null)
					{
						++j;
						continue;
					}
					
					bool elemAlreadyExists = firstElement != null && el.IsEqual (firstElement);
					
					foreach (AttributeDescriptor ead in attrs.Attributes)
					{
						string name = ead.Name;
						PredRow row = null;
						
						if (name == "aria-disabled")
						{ // aria-disabled sets the value of the enabled row
							// The enabled value is the inverse of aria-disabled: "true" gives
							// "False", any other value gives "True".
							PredRow rowEnabled = GetRowByAttributeName ("enabled");
							if (rowEnabled != null)
							{
								// reverse aria-disabled attribute to get the enabled value
								string s = attrs [name] == "true" ? "False" : "True";
								
								rowEnabled.CbRight.Text = rowEnabled.LabelRight.Text = s;
							}
						}

						if ((row = GetRowByAttributeName (name)) == null)
						{	// first time we see this attribute
							
							string s = attrs [name];
							
							int width = GetUsableWidth ();
							Color foreColor = SystemColors.ControlText;
							CheckBox chk = CreateLeftCheckBox (name, false, foreColor);
							Button but = CreateVarButton ();
							toolTip.SetToolTip (chk, GetAttributeTooltip (el, name));
							ComboBox cbOp = CreateOpComboBox (0);
							VarComboBox cbRight = CreateRightComboBox (s, true); // first value
							
							row = new PredRow (chk, cbOp, cbRight, but, null, s, DataProvider, false);
							rows.Add (row);
							
							// key = value, value = value (something must be at key)
							row.CachedAttributeValues [s] = s;
							
							rowsToAdd.Add (new KeyValuePair <string, PredRow> (
								((Descriptor)ead.Container).DisplayName, // key
								row // value
							));
						}
						else
						{
							// we have seen this attribute before, just add to its combo box
							string s = attrs [name];
							
							// delay item adding until end of append to disable layout and draw
							List<string> list = new List<string> ();
							if (!appends.TryGetValue (row.CbRight, out list))
							{
								list = (appends [row.CbRight] = new List<string> ());
							}
							
							if (!row.CachedAttributeValues.ContainsKey (s))
							{
								list.Add (s);
								
								// An unchecked row with no text and no selection shows the first
								// value seen.
								if (row.CbRight.SelectedIndex == -1 && row.CbRight.Text == "" && !row.CbLeft.Checked)
									row.CbRight.Text = s;

								row.CachedAttributeValues [s] = s;
							}

							// set preselected if not already present
							if (elemAlreadyExists)
							{
								int index = -1;
								int n = 0;
								
								foreach (var item in row.CbRight.Items)
								{
									if (item is string && item.ToString () == s)
									{
										index = n;
										break;
									}
									
									++n;
								}
								
								if (index == -1 && (row.CbRight.TextItemCount > 0 || list.Count > 0))
								{
									if (row.PreselectedItemIndex == -1 || (list.Count > 0 && s == list[list.Count - 1]))
									{
										// Predicts where s will land once the pending appends are
										// added to the combo. Example: 3 items already present and
										// s last of 2 pending values gives 2 - 1 + 3 = 4.
										row.PreselectedItemIndex = list.Count - 1 + row.CbRight.Items.Count;
									}
								}
								else
								{
									row.PreselectedItemIndex = index;
								}
								
								// A fake item can never be preselected; -1 means no preselection.
								if (row.CbRight.IsFakeItem (row.PreselectedItemIndex))
									row.PreselectedItemIndex = -1;
							}
						}
					}
					
					++j;
				}
				
				// finally append to all combo boxes
				foreach (KeyValuePair<VarComboBox, List<string>> pair in appends)
				{
					AddComboItems (pair.Key, pair.Value);
				}
				
				AddAndGroupRows (rowsToAdd);
			} 
			finally 
			{
				panel.ResumeLayout ();
				ResumeAllComboLayouts ();
				updating = false;
			}
		}
		
		private readonly List <ComboBox> suspendedCombos = new List<ComboBox> ();
		
		private void ResumeAllComboLayouts ()
		{
			foreach (ComboBox p in suspendedCombos)
			{
				p.EndUpdate ();
				p.ResumeLayout ();
			}
		}
		
		private void SuspendAllComboLayouts ()
		{
			// Only the combos collected here are resumed later; combos created during the batch
			// are not in the list.
			suspendedCombos.Clear ();
			foreach (PredRow pred in rows)
			{
				if (pred.CbRight != null)
				{
					pred.CbRight.BeginUpdate ();
					pred.CbRight.SuspendLayout ();
					suspendedCombos.Add (pred.CbRight);
				}
			}
		}
		
		/// <summary>
		/// Insert relevant attributes from NodeTest and RoleName (if applicable)
		/// </summary>
		private void AddRowsFromNodeTestCapName ()
		{
			List <KeyValuePair <string, PredRow>> rowsToAdd = new List <KeyValuePair <string, PredRow>>();
			
			if (step.NodeTest == NodeTest.NameAll && step.NodeTestName != null)
			{
				Capability cap;
				// Capabilities are looked up by the lowercased node test name.
				ElementEngine.Instance.CapabilityLookup.TryGetValue (step.NodeTestName.ToLowerInvariant (), out cap);
				
				if (cap != null)
				{
					int width = GetUsableWidth ();
					
					foreach (AttributeDescriptor ad in cap.Attributes.Values)
					{
						// The same limit of 100 serves as the weight threshold. Heavier attributes
						// are collected first, then the rest.
						if (ad.ResolveWeight (null) < MaxResultElemCount)
							continue;
						
						// Attributes that already have a row are skipped.
						if (GetRowByAttributeName (ad.Name) != null)
							continue;
						
						PredRow row = CreateRowFromAttributeDesc (width, ad, cap);
						
						if (row != null)
						{
							rowsToAdd.Add (new KeyValuePair <string, PredRow> (cap.DisplayName, row));
						}
					}
					
					foreach (AttributeDescriptor ad in cap.Attributes.Values)
					{
						if (ad.ResolveWeight (null) >= MaxResultElemCount)
							continue;
						
						if (GetRowByAttributeName (ad.Name) != null)
							continue;
						
						PredRow row = CreateRowFromAttributeDesc (width, ad, cap);
						
						if (row != null)
						{
							rowsToAdd.Add (new KeyValuePair <string, PredRow> (cap.DisplayName, row));
						}
					}
					
					AddAndGroupRows (rowsToAdd);
				}
			}
		}

		private PredRow CreateRowFromAttributeDesc (int w, AttributeDescriptor ad, Capability cap)
		{
			string s = ad.Name;
			// New rows start with the null value, so FillComboBox shows the null item.
			string value = NullValue;
			
			// do not consider bitmaps
			if (ad.ValueType == typeof (Bitmap) || ad.ValueType == typeof (Icon))
				return null;
			
			CheckBox chk = CreateLeftCheckBox (s, false, SystemColors.ControlText);
			ComboBox cbOp = CreateOpComboBox (0);
			VarComboBox cbRight = CreateRightComboBox (value, true);
			Button but = CreateVarButton ();

			// consider enums and bools
			if (ad.ValueType.IsEnum)
			{
				AddComboItems (cbRight, Enum.GetNames (ad.ValueType));
			}
			else if (ad.ValueType == typeof (bool))
			{
				AddComboItems (cbRight, new string [] {"True", "False"});
			}
			
			PredRow retVal = new PredRow (chk, cbOp, cbRight, but, null, value, DataProvider, false);
			retVal.CachedAttributeValues [value] = value;
			rows.Add (retVal);
			toolTip.SetToolTip (chk, GetAttributeTooltip (cap, ad));
			
			return retVal;
		}

		private PredRow GetRowByAttributeName (string name)
		{
			foreach (PredRow row in rows)
			{
				// Matches by checkbox text only, so special rows such as "index" take part as
				// well.
				if (row.CbLeft.Text == name)
					return row;
			}
			
			return null;
		}
		
		private VarComboBox CreateRightComboBox (string textValue, bool withVarStore)
		{
			VarComboBox cb = new VarComboBox (withVarStore ? DataProvider as VariableStore : null) {Height = 16};
			FillComboBox (textValue, cb);
			cb.PreviewKeyDown += cbRight_PreviewKeyDown;
			cb.Leave += cbRight_Leave;
			cb.SelectedIndexChanged += cbRight_SelectedIndexChanged;
			cb.TextChanged += cbRight_TextChanged;
			cb.Anchor = AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Left;
			return cb;
		}
		
		private Button CreateVarButton ()
		{
			Button res = new Button
			{
				Text = string.Empty,
				Image = global::Ranorex.Controls.Images.Variables_Icon16, 
				Width = LayoutRowHeight,
				Height = 21,
				Anchor = AnchorStyles.Top | AnchorStyles.Right
			};
			
			res.Click += but_Click;
			toolTip.SetToolTip (res, Properties.Resources.RxPathEditorMakeVariableToolTip);
			return res;
		}
		
		private void but_Click (object sender, EventArgs e)
		{
			PredRow o = (PredRow)(sender as Control).Tag;
			string value = o.CbRight.Text;
			
			// Only values that are not already variables can be turned into a new variable.
			if (value.Length == 0 || value.Length > 0 && value [0] != '$')
			{
				string predValue = value;
				
				// add variable
				AddVariableForm f = new AddVariableForm (DataProvider as VariableStore, predValue);
				if (f.ShowDialog (this) == DialogResult.OK)
				{
					// set new selected variable
					o.CbRight.UpdateItems ();
					o.CbRight.SelectVariable (f.NewVarName);
					o.VarButton.Visible = o.IsVarButtonVisible (DataProvider is VariableStore);
					if (!updating)
					{
						UpdateStepFromGui (false, PathChangeReason.ComboValueChanged);
					}
				}
			}
		}

		private void cbRight_Leave (object sender, EventArgs e)
		{
			VarComboBox cb = sender as VarComboBox;
			PredRow row = (PredRow)cb.Tag;
			
			// Leaving a combo whose text did not change does not touch the step.
			if (!updating && lastEditedCombo == cb)
			{
				// update the step only if the text was changed before
				UpdateStepFromGui (false, PathChangeReason.ComboValueChanged);
			}
			
			lastEditedCombo = null;
		}
		
		private void cbRight_TextChanged (object sender, EventArgs e)
		{
			ComboBox cb = sender as ComboBox;
			PredRow row = (PredRow)cb.Tag;
			CheckBox chk = row.CbLeft;
			
			if (!updating)
			{
				// Guards against the auto-check below writing the step back. The write happens on
				// Leave or Return instead.
				updating = true;
				
				// Marks the combo as edited, so leaving it triggers an update.
				lastEditedCombo = cb;
				
				if (!chk.Checked)
				{
					chk.Checked = true; // set checkbox to checked, if value changed
				}
				
				updating = false;
			}
		}
		
		private void cbRight_SelectedIndexChanged (object sender, EventArgs e)
		{
			VarComboBox cb = sender as VarComboBox;
			PredRow row = (PredRow)cb.Tag;

			// Index -1 (typed text or a cleared selection) is handled by TextChanged and Leave
			// instead.
			if (!updating && cb.SelectedIndex != -1)
			{
				updating = true;
				
				if (!row.CbLeft.Checked)
				{
					row.CbLeft.Checked = true;
				}
				
				if (row.VarButton != null)
					row.VarButton.Visible = row.IsVarButtonVisible (DataProvider is VariableStore);
				updating = false;
				
				UpdateStepFromGui (false, PathChangeReason.ComboValueChanged);
			}
		}

		private ComboBox CreateOpComboBox (int opIndex)
		{
			ComboBox cb = new ComboBox();
			// Item order must match GetOpComboIndex and GetOperator; index i here is operator i
			// there.
			cb.Items.AddRange (new object[] {
				"=    (Equal)",
				"~    (Regex Match)",
				"!=   (Not Equal)",
				"!~   (Not Regex Match)",
				">    (Starts With / Greater Than)",
				">=  (Greater or Equal)",
				"<=  (Lesser or Equal)",
				"<    (Ends With / Less Than)"
			});
			cb.DropDownStyle = ComboBoxStyle.DropDownList;
			
			cb.SelectedIndex = opIndex;
			cb.DropDownWidth = 190;
			
			cb.SelectedIndexChanged += cbOp_SelectedIndexChanged;
			return cb;
		}
		
		private void cbOp_SelectedIndexChanged (object sender, EventArgs e)
		{
			if (!updating)
			{
				UpdateStepFromGui (false, PathChangeReason.ComboValueChanged);
			}
		}
		
		private CheckBox CreateLeftCheckBox (string left, bool check, Color foreColor)
		{
			CheckBox chk = new CheckBox {ForeColor = foreColor, Text = left, Checked = check};
			chk.CheckedChanged += cbLeft_CheckedChanged;
			return chk;
		}

		private void cbLeft_CheckedChanged (object sender, EventArgs e)
		{
			CheckBox chk = sender as CheckBox;
			PredRow row = (PredRow)chk.Tag;

			// special rows exclude all other rows
			if (row.CbLeft.Checked)
			{
				// Set while unchecking the other rows so their CheckedChanged handlers skip
				// UpdateStepFromGui; the step is written once at the end.
				updating = true;

				// disable the other rows
				foreach (PredRow pred in rows)
				{
					if (pred == row)
						continue;

					// Checking a special row unchecks every other row; checking a normal row
					// unchecks only the special rows.
					if (pred.IsSpecialRow || row.IsSpecialRow)
						pred.CbLeft.Checked = false;
				}
				
				if (!row.CbRight.IsFakeItem (row.PreselectedItemIndex) && row.CbRight.Items.Count > row.PreselectedItemIndex)
				{
					row.CbRight.SelectedIndex = row.PreselectedItemIndex;
				}
				
				updating = false;
			}

			// show/hide things
			row.CbRight.Visible = row.CbLeft.Checked;
			row.LabelRight.Visible = !row.CbLeft.Checked;
			
			// update right label
			UpdateRightLabel (row.CbRight, row);
			
			if (!row.IsSpecialRow)
			{
				row.CbOp.Visible = row.CbLeft.Checked;
				row.LabelOp.Visible = !row.CbLeft.Checked;
				// Relies on each operator item keeping its symbol in the first 4 characters.
				// Example: "!=   (Not Equal)" gives "!=".
				row.LabelOp.Text = row.CbOp.Text.Substring (0, 4).Trim ();
			}
			
			if (row.VarButton != null)
				row.VarButton.Visible = (DataProvider is VariableStore) && row.CbLeft.Checked;
			
			// this has to be here, because it should only be called when the checkbox is changed, not when the combobox is changed
			if (!updating)
				UpdateStepFromGui (false, PathChangeReason.CheckStateChanged);
		}

		private void UpdateStepFromGui (bool runUpdate, PathChangeReason changeReason)
		{
			// The running search belongs to the old step, so it is aborted before the step is
			// rewritten.
			if (worker != null)
				worker.Abort ();
			
			if (step == null || RxPath.ConvertToCanonicalAndChain (step.Predicates) == null)
			{
				logger.Warn (() => "AdvancedRxPathEditor.UpdateStepFromGui(): step is null");
				return;
			}

			string orig = step.ToString (); // compare to the original value afterwards, to see if something was changed
			IPredicate pred = null;
			foreach (PredRow row in rows)
			{
				// Counts as the null value only when the stored value is the NullValue instance
				// itself, not just equal text, or when the null item is selected.
				bool isNullValue = (row.CbRight.Text == NullValue && ReferenceEquals (row.RightTextValue, NullValue)) || row.CbRight.SelectedItem is NullValueItem;
				
				if (!isNullValue)
					row.RightTextValue = row.CbRight.Text;

				ISimpleOperand right;
				RxPath varCheck = null;
				
				// A value starting with '$' becomes a variable operand only if it also parses
				// inside a probe path; otherwise it stays a plain constant.
				if (row.RightTextValue.StartsWith ("$") && RxPath.TryCreate ("*[@hular=" + row.RightTextValue + "]", out varCheck))
				{
					right = new VarValueOperand (row.RightTextValue, path);
				}
				else
				{
					// only ops with a combobox are editable ops
					if (row.CbOp != null)
					{
						ComparisonOperator textOpValue = GetOperator (row.CbOp.SelectedIndex);

						// regex operators take a regex operand
						if (textOpValue == ComparisonOperator.Like || textOpValue == ComparisonOperator.NotLike)
						{
							try
							{
								// Constructing the Regex only checks the pattern. An invalid
								// pattern is still kept, with a different third flag.
								new Regex(row.RightTextValue);
								// regex is valid
								right = new RegexOperand (row.RightTextValue, false, false, false);
							}
							catch
							{
								// regex is invalid
								right = new RegexOperand (row.RightTextValue, false, true, false);
							}
							
						}
						else
						{
							// regular string - it may be null() function or string of it
							if (isNullValue)
								right = new NodeFuncValueOperand ("null()");
							else if (row.Pred != null && row.Pred.right is NodeFuncValueOperand && row.RightTextValue.EndsWith ("()"))
								right = new NodeFuncValueOperand (row.RightTextValue);
							else
								right = new ConstantOperand (row.RightTextValue, false, false, false);
						}
					}
					else
					{
						// read-only pred
						if (isNullValue)
							right = new NodeFuncValueOperand ("null()");
						else if (row.Pred != null && row.Pred.right is NodeFuncValueOperand && row.RightTextValue.EndsWith ("()"))
							right = new NodeFuncValueOperand (row.RightTextValue);
						else
							right = new ConstantOperand (row.RightTextValue, false, false, false);
					}
				}
				
				// Rows created without a predicate always have an operator combo, so CbOp is set
				// here.
				if (row.Pred == null)
				{
					// create an attribute predicate for this row
					row.Pred = new ComparisonPredicate (
						GetOperator (row.CbOp.SelectedIndex), // predicate operator
						new AttributeValueOperand (row.CbLeft.Text), // attribute name
						right // attribute value
					);
				}
				else
				{
					if (row.CbOp != null)
					{
						if (row.Pred.right is ConstantOperand && (right is ConstantOperand))
						{
							SetOperandValue (row.Pred.right, row.RightTextValue);
						}
						else if (row.Pred.right is NodeFuncValueOperand && (right is NodeFuncValueOperand))
						{
							SetOperandValue (row.Pred.right, row.RightTextValue);
						}
						else if (!(row.Pred.right is ConcatedListOperand))
						{
							// An existing ConcatedListOperand on the right is never replaced from
							// the GUI.
							row.Pred.right = right;
						}
						
						row.Pred.op = GetOperator (row.CbOp.SelectedIndex);
					}
					else
					{
						// special row: the value is held by the left operand
						string textValue = row.CbRight.Text;
						
						bool isVariable = row.CbRight.SelectedItem is VarComboBox.VarItemWrapper && textValue.StartsWith ("$");
						
					    if (row.CbLeft.Checked && !isVariable && row.Pred.op == ComparisonOperator.Index)
						{
							int indexValue;
							
							// the index must not be 0
							if (!int.TryParse (textValue, out indexValue) || indexValue == 0)
							{
								textValue = "1";
								row.CbRight.Text = "1"; // also update comboBox
							}
						}
						
						if (row.CbLeft.Checked && isVariable)
						{
							row.Pred.left = right;
						}
						else if (row.CbLeft.Checked && !isVariable && row.Pred.left is VarValueOperand)
						{
							// replace the variable by a constant
							if (row.Pred.op == ComparisonOperator.Index)
								row.Pred.left = new ConstantOperand (textValue, false, true, false);
							else if (row.Pred.op == ComparisonOperator.UniqueId)
								row.Pred.left = new ConstantOperand (textValue, false, false, false);
						}
						else
						{
							SetOperandValue (row.Pred.left, textValue);
						}
					}
				}
				
				// the pred for this LocationStep
				if (row.CbLeft.Checked)
				{
					// Checked rows are chained in row order. Example: A, B, C checked gives
					// And(And(A, B), C).
					if (pred == null)
					{
						pred = row.Pred;
					}
					else
					{
						pred = new BooleanPredicate (BoolOperator.And, pred, row.Pred);
					}
				}
			}
			
			// add pred to path
			if (pred == null)
			{
				// no preds exist
				if (step.Predicates.Count <= 1)
					step.Predicates.Clear ();
				else
					step.Predicates [0] = new LocationStep.EmptyPredicate ();
			}
			else
			{
				if (step.Predicates.Count == 0)
					step.Predicates.Add (pred);
				else
					step.Predicates [0] = pred;
			}
			
			string newPath = step.ToString ();
			
			// update does a whole UI recreation and other stuffs, so limit the calls
			if (runUpdate)
				UpdateFromPath (true);

			// PathChanged fires only when the step text differs from its state before the edit,
			// except on Return, which always fires.
			if (newPath != orig || changeReason == PathChangeReason.ReturnKeyPressed)
			{	// no change no update, but event for return key regardless
				OnPathChanged (changeReason);
			}
		}

		private void cbRight_PreviewKeyDown (object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Enter && !updating)
			{
				VarComboBox cb = sender as VarComboBox;
				PredRow row = (PredRow)cb.Tag;
				CheckBox chk = row.CbLeft;

				// Checking the box here already updates the step through CheckedChanged. The call
				// below then raises PathChanged with ReturnKeyPressed even if nothing else
				// changed.
				if (!chk.Checked)
				{
					// step update is done from chk.CheckedChanged
					chk.Checked = true;
				}

				// let the owner move the focus
				if (RequestFocusChange != null)
					RequestFocusChange (sender, EventArgs.Empty);
				
				UpdateStepFromGui (false, PathChangeReason.ReturnKeyPressed);
			}
		}

		// abort background tasks
		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					if (worker != null)
						worker.Abort ();

					worker = null;

					components.Dispose ();
				}
			}
			
			base.Dispose (disposing);
		}
		
		private void InitializeComponent ()
		{
			components = new System.ComponentModel.Container ();
			ComponentResourceManager resources = new ComponentResourceManager (typeof (AdvancedRxPathEditor));
			toolTip = new ToolTip (components);
			panel = new FlowLayoutPanel ();
			SuspendLayout ();
			// 
			// panel
			// 
			resources.ApplyResources (panel, "panel");
			panel.Name = "panel";
			// 
			// AdvancedRxPathEditor
			// 
			resources.ApplyResources (this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Window;
			Controls.Add (panel);
			DoubleBuffered = true;
			Name = "AdvancedRxPathEditor";
			ResumeLayout (false);
		}
		
		private readonly List <PredRow> rows = new List<PredRow>();
		internal static readonly string NullValue = "\u200A\u200A\u200A\u200A";
		internal static Color HeaderBackgroundColor = ControlsUtil.IsDarkTheme ? Color.FromArgb(32, 32, 32) : Color.FromArgb(248, 248, 252);
		internal static Color GroupBackgroundColor = ControlsUtil.IsDarkTheme ? Color.FromArgb(8, 8, 8) : Color.FromArgb(252, 252, 255);
		internal static Color HeaderTextColor = ControlsUtil.IsDarkTheme ? Color.FromArgb(240, 240, 240) : Color.FromArgb(72, 72, 72);
		internal const int LayoutRowHeight = 24;
		internal const int LayoutLw = 40;
		internal const int LayoutMargin = 8;
		private const int MaxResultElemCount = 100;
		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger ();
		
		private IContainer components;
		private ToolTip toolTip;
		private FlowLayoutPanel panel;
		
		// set dynamically
		private int index;
		private RxPath path;
		private LocationStep step;
		private GuiWorker worker; // searches the elements for the current path
		private Element rootElement; // root element used to search
		private Dictionary <string, List <Capability>> attrToCapMap = new Dictionary<string, List<Capability>> ();
		
		private RxPath basePath = RxPath.Parse ("");
		private bool initLate = true;
		private bool rootElementAvailable = true;
		private bool updating;
		private int lastWidth = -1;
		
		private bool enableElementWorker = false;
		private RxPath currentPrefixPath; // partially formed path -> used to find all elements matching partially formed RX path
		private RxPath currentPrefixAutoCompletePath; // prefix path without predicates in the last step, to get a list of all elements for autocompletion
		private IList <Element> currentElements; // contains all valid elements of the current prefix path. null if the worker hasn't run yet.
		private IList <Element> currentAutoCompleteElements; // null if the worker hasn't run yet.
		private List <Ranorex.Core.Path.AttributeCollection> elemAttributeCache = new List<Ranorex.Core.Path.AttributeCollection>();
		private ComboBox lastEditedCombo;
		
		// index of the location step at which no element could be found; -1 if none
		private int emptySetLocationStepIndex=-1 ;

		private class NullValueItem
		{
			public override string ToString ()
			{
				return NullValue;
			}
		}
	}
}
