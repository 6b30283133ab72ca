/*
 * Static helpers for a tree-based test-suite editor. They build summary text for data sources and
 * variable bindings, pick module icons along with grayscale copies for disabled modules, map tree
 * nodes to suite entries, and generate unique names for grid rows, grid columns and data
 * connectors. Other helpers copy and apply data connector configurations and restyle disabled
 * modules while the tree draws. DataSourceDisplayInfo collects its counts in its constructor,
 * using GetModuleBindingText and the private binding-count helpers at the end, and ToString later
 * joins the non-empty parts with "/". The Is*Used checks return an error message or null, and the
 * MakeUnique* methods keep retrying until the check returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Ranorex.Core;
using Ranorex.Core.Data;
using static Ranorex.Core.Recorder.RecordTable;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using static Ranorex.Imaging;
using Ranorex.Libs.Domain;
using NLog;

namespace Ranorex.Controls
{
	using ComboBox = System.Windows.Forms.ComboBox;
	internal static class TestSuiteUtil
	{
        /// <summary>
        /// Class-wide logger; GetDataCacheColumns and GetDataCacheRows use it to record load
        /// failures as warnings.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Titles and captions are read from the resource table once, when the type is first used;
        /// the others here are used as fixed labels.
        /// </summary>
        public static readonly string TestSuiteDialogName = Ranorex.Controls.Properties.Resources.TestSuiteUtilDialogName;
        public static readonly string NoDataSourceName    = Ranorex.Controls.Properties.Resources.TestSuiteUtilNoDataSourceName;
	    public static readonly string EditCellText = Ranorex.Controls.Properties.Resources.TestSuiteUtilEditCellText;
        public static readonly string PropertyDialogName = Ranorex.Controls.Properties.Resources.TestSuiteUtilPropertyDialogName;

		#region Constant strings

		/// <summary>
		/// Fixed display text and default names, used as base names for the MakeUnique* helpers and
		/// for unbound entries.
		/// </summary>
		public const string UnboundDataText = "(Unbound)";
		public const string NewConnectorName = "NewConnector";
		public const string DuplicateText = "_duplicate";
		public const string NewParameterName = "NewParameter";
		public const string NewColumnName = "NewColumn";
		public const string NewRunConfig = "NewRunConfig";
		public const string NewGroupVariableName = "NewGroupVariable";
		public const string NewConstantValueName = "NewConstantValue";

		#endregion

		#region Data source internal helper class

		/// <summary>
		/// Implements the DataSourceDisplayInfo class.
		/// </summary>
		public class DataSourceDisplayInfo
		{
            /// <summary>
            /// Connector name of the test case's data source; it stays empty when the entry is not
            /// a test case or has no source, and ToString then leaves out the row part.
            /// </summary>
            public string DataSourceConnectorName { get; } = string.Empty;
            public string RowDisplayText { get; } = string.Empty;
            /// <summary>
            /// Row count of the data source: -1 when the test case has a data context but no
            /// source, and 0 (the field default) when the entry is not a test case.
            /// </summary>
            public readonly int rowCount;
            public string IterDisplayText { get; } = string.Empty;
            /// <summary>
            /// Run iteration count of the test case; ToString shows it only when it is greater than
            /// 1.
            /// </summary>
            public readonly int iterCount;
            public string AdditionalText { get; } = string.Empty;
            /// <summary>
            /// Separator placed between every pair of text parts that ToString emits.
            /// </summary>
            public readonly string rowIterSeparator = "/";
            private readonly string dataBoundText = string.Empty;
            private readonly string dataUnboundText = string.Empty;
            public string DataBoundText
            {
                get { return dataBoundText; }
            }
            public string DataUnboundText
            {
                get { return dataUnboundText; }
            }
            /// <summary>
            /// Collects every display part once, at construction: module binding text for module
            /// leaves, the connector name, row and iteration counts and the data range filter for
            /// test cases, and an unbound-variable note for collapsed nodes. A null node is
            /// rejected by CheckNotNull before anything is read.
            /// </summary>
            public DataSourceDisplayInfo (TestSuiteNode testSuiteNode)
			{
				Ranorex.Common.Validation.GenericValidationExtensions.CheckNotNull<TestSuiteNode>(testSuiteNode, "testSuiteNode");
				// binding info
				TestModuleLeaf testModule = testSuiteNode.Entry as TestModuleLeaf;
				if(testModule != null)
				{
				    // Only module leaves get bound and unbound text; for any other entry both
				    // fields keep their empty default.
				    TestSuiteUtil.GetModuleBindingText(testModule, out dataBoundText, out dataUnboundText);
				}

				TestCaseNode testCase = testSuiteNode.Entry as TestCaseNode;

				// check for test case
				int bindingCount, availableVariables;
				// The counts cover the entry and its descendant hosts, so a collapsed test case
				// can report unbound variables from deeper levels.
				GetTestCaseAndDecendantsBindingInfo(testSuiteNode.Entry, out bindingCount, out availableVariables);
				// Example: 7 available variables with 4 bindings gives 3 unbound, which appears
				// below as "Unbound variables: 3".
				int unboundVariables = availableVariables - bindingCount;

				StringBuilder additionalSB = new StringBuilder(string.Empty);
                if (testCase != null && testCase.DataContext != null)
                {
                    DataCache entrySource = testCase.DataContext.Source;
                    if (entrySource != null)
                    {
                        this.DataSourceConnectorName = entrySource.Connector.Name;
                    }

                    // row info
                    int count = -1;
                    if (entrySource != null)
                    {
                        ColumnCollection columns;
                        // Uses the last known columns and row count, so building this text only
                        // reads counts already recorded for the cache; the columns are discarded.
                        entrySource.GetLastKnownColumnsAndRowCount(out columns, out count);
                    }

                    this.rowCount = count;
                    // Singular label only for exactly one row; 0 and -1 both use the plural form.
                    if (this.rowCount == 1)
                    {
                        this.RowDisplayText = "Row: ";
                    }
                    else
                    {
                        this.RowDisplayText = "Rows: ";
                    }

                    // iteration info
                    this.iterCount = testCase.RunIterationCount;
                    this.IterDisplayText = "Iterations: ";

                    // filter info
                    if (testCase.IsDataRangeActive && !testCase.DataRange.Equals(DataRange.FullRange))
                    {
                        // The filter is shown only when a data range is active and differs from
                        // the full range, for example " (Filtered: [range])" after the row count.
                        additionalSB.Append($" (Filtered: [{testCase.DataRange}])");
                    }
                }

                // unbound variables info
                if (!testSuiteNode.IsExpanded && unboundVariables > 0)
				{
					if(!string.IsNullOrEmpty(this.AdditionalText) || !string.IsNullOrEmpty(this.DataSourceConnectorName))
					{
						additionalSB.Append($" {rowIterSeparator} ");
					}
					if(unboundVariables == 1)
					{
					    additionalSB.Append($"Unbound variable: {unboundVariables}");
					}
					else
					{
					    additionalSB.Append($"Unbound variables: {unboundVariables}");
					}
				}

				// AdditionalText is assigned only here, after the filter and unbound parts are
				// collected.
				this.AdditionalText = additionalSB.ToString();
			}

			/// <summary>
			/// Joins the parts in a fixed order: connector and rows, additional text, iterations,
			/// bound text, unbound text, with " / " between them. Example: connector "Data1", 5
			/// rows, 3 iterations and no other text gives "Data1 - Rows: 5", then " / " from the
			/// rowCount branch, then "Iterations: 3", which reads "Data1 - Rows: 5 / Iterations:
			/// 3".
			/// </summary>
			public override string ToString()
			{
                StringBuilder completeText = new StringBuilder(String.Empty);

				// The row part needs both a known count (not -1) and a connector name.
				if(this.rowCount >= 0 && !string.IsNullOrEmpty(this.DataSourceConnectorName))
				{
				    completeText.Append($"{DataSourceConnectorName} - {RowDisplayText}{rowCount}");
				}
				if(!string.IsNullOrEmpty(this.AdditionalText))
				{
				    completeText.Append(AdditionalText);
				    // A separator follows the additional text only when iterations or bound text
				    // will come after it.
				    if(this.iterCount > 1 || !string.IsNullOrEmpty(this.dataBoundText))
				    {
				        completeText.Append($" {rowIterSeparator} ");
				    }
				}
				else if (this.rowCount >= 0)
				{
				    // With no additional text, the separator before the iteration count is added
				    // here instead, but only when a row count was known.
				    if(this.iterCount > 1)
				    {
				        completeText.Append($" {rowIterSeparator} ");
				    }
				}
				if(this.iterCount > 1)
				{
				    completeText.Append($"{IterDisplayText}{iterCount}");
				}
				if(!string.IsNullOrEmpty(this.dataBoundText))
				{
				    completeText.Append(dataBoundText);
				    // A separator between bound and unbound text only when both are present, for
				    // example "Bound variable: 1 / Unbound variables: 2".
				    if(!string.IsNullOrEmpty(this.dataUnboundText))
				    {
				        completeText.Append($" {rowIterSeparator} ");
				    }
				}
				if(!string.IsNullOrEmpty(this.dataUnboundText))
				{
				    completeText.Append(dataUnboundText);
				}

				return completeText.ToString();
			}
		}

		#endregion


		/// <summary>
		/// Converts a bitmap to a grayscale bitmap for an old school disabled look
		/// </summary>
		/// <param name="original"></param>
		/// <returns></returns>
		static Bitmap MakeGrayscale(Bitmap original)
		{
			// Make a non-indexed ARGB copy of the image:
			var newBitmap = new Bitmap(original.Width, original.Height);
			// The new bitmap is registered with BitmapMemoryPressure as soon as it is created,
			// before anything is drawn on it.
			BitmapMemoryPressure.Add(newBitmap);
			using (var g = Graphics.FromImage(newBitmap))
			{
				// Each output red, green and blue channel becomes 0.3R + 0.59G + 0.11B and alpha
				// passes through unchanged. For example, pure red (255, 0, 0) becomes about 76 in
				// all three channels, a dark gray.
				var colorMatrix = new ColorMatrix(new float[][]
				{
					new float[]{0.3f, 0.3f, 0.3f, 0, 0},
					new float[]{0.59f, 0.59f, 0.59f, 0, 0},
					new float[]{0.11f, 0.11f, 0.11f, 0, 0},
					new float[]{0, 0, 0, 1, 0},
					new float[]{0, 0, 0, 0, 1}
				});
				var attributes = new System.Drawing.Imaging.ImageAttributes();
				attributes.SetColorMatrix(colorMatrix);
				// Drawing through the attributes applies the matrix to every pixel; the source
				// rectangle and destination rectangle are the same size, so nothing is scaled.
				g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height), 0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);
			}
			return newBitmap;
		}

		#region Module icon
        /// <summary>
        /// Static initializers run in textual order, so these source icons are already set when the
        /// grayscale fields below call MakeGrayscale on them.
        /// </summary>
        private static readonly Bitmap sourceCodeIcon         = Images.SourceCode16;
        private static readonly Bitmap mobileIcon             = Images.MobileRecording_Icon16;
        private static readonly Bitmap recordingIcon          = Images.Recording_Icon16;
        private static readonly Bitmap moduleGroupIcon        = Images.ModuleGroup16;

        /// <summary>
        /// Grayscale copies are made once, at type initialization, and are shared by every call to
        /// GetTestModuleIcon.
        /// </summary>
        private static readonly Bitmap sourceCodeIconGrayscale = MakeGrayscale(sourceCodeIcon);
        private static readonly Bitmap mobileIconGrayscale     = MakeGrayscale(mobileIcon);
        private static readonly Bitmap recordingIconGrayscale  = MakeGrayscale(recordingIcon);
        private static readonly Bitmap moduleGroupIconGrayscale = MakeGrayscale(moduleGroupIcon);

        /// <summary>
        /// Convenience overload for callers that need only the colored icon; the grayscale result
        /// is discarded.
        /// </summary>
        public static Bitmap GetTestModuleIcon(ModuleType moduleType, CaseInsensitiveString entryId)
        {
            Bitmap grayscale;
            return GetTestModuleIcon(moduleType, entryId, out grayscale);
        }

        /// <summary>
        /// Starts from the source-code icon pair and replaces it for recordings and groups. A
        /// recording gets the mobile icon only when entryId maps to Mobile in RecordTableIdToMode;
        /// a null or unknown id falls back to the plain recording icon. The same shared static
        /// bitmaps are returned on every call, so disposing one affects every caller.
        /// </summary>
        internal static Bitmap GetTestModuleIcon(ModuleType moduleType, CaseInsensitiveString entryId, out Bitmap grayscale)
        {
            grayscale = sourceCodeIconGrayscale;
            Bitmap bitmap = sourceCodeIcon;
            if (moduleType == ModuleType.Recording)
            {
                RecorderMode recorderMode;
                if (entryId != null &&
                    UpdateTreeNodeRecorder.RecordTableIdToMode.TryGetValue(entryId, out recorderMode) &&
                    recorderMode == RecorderMode.Mobile)
                {
                    grayscale = mobileIconGrayscale;
                    bitmap = mobileIcon;
                }
                else
                {
                    grayscale = recordingIconGrayscale;
                    bitmap = recordingIcon;
                }
            }
            else if (moduleType == ModuleType.Group)
            {
                grayscale = moduleGroupIconGrayscale;
                bitmap = moduleGroupIcon;
            }
            return bitmap;
        }

        /// <summary>
        /// Any extension other than the recording extension, including null or an empty string,
        /// yields UserCode.
        /// </summary>
        public static ModuleType GetTestModuleType(string fileExtension)
        {
            ModuleType moduleType = ModuleType.UserCode;
            // A dot is prepended to the recording extension and the comparison ignores case, so
            // ".REC"-style spellings with any casing match.
            if (("." + FileExtensions.RecordingExtension).Equals(fileExtension, StringComparison.OrdinalIgnoreCase))
            {
                moduleType = ModuleType.Recording;
            }
            return moduleType;
        }

        #endregion

        #region Common functions

        internal static bool IsModuleOrContainer(this TestSuiteEntry entry)
        {
            // True for module leaves and for every entry that can contain modules, such as groups.
            return entry is TestModuleLeaf || entry is ITestSuiteModuleContainer;
        }

		#endregion

		#region Get selected node

		/// <summary>
		/// With no selection the root's node is returned, so callers get a node to work on whenever
		/// the root's Tag is a TestSuiteNode.
		/// </summary>
		public static TestSuiteNode GetSelectedNode(TreeViewAdv treeView)
		{
			TestSuiteNode node = null;
			TreeNodeAdv nodeAdv = treeView.SelectedNode;

			if(nodeAdv != null)
			{
				node = ToTestSuiteNode(nodeAdv);
			}
			else
			{
				node = ToTestSuiteNode(treeView.Root);
			}
			return node;
		}

		#endregion

		#region TestSuiteNode and TreeNodeAdv extensions

		public static TestSuiteNode ToTestSuiteNode(this TreeNodeAdv nodeAdv)
		{
			if(nodeAdv == null) return null;
			// The as-cast yields null when the Tag holds something other than a TestSuiteNode.
			return nodeAdv.Tag as TestSuiteNode;
		}
		/// <summary>
		/// The (T) cast throws InvalidCastException when an entry is of another type; entries that
		/// resolve to null are added as null entries.
		/// </summary>
		public static IList<T> GetTestSuiteEntries<T>(ICollection<TreeNodeAdv> selectedNodes)
            where T: TestSuiteEntry
        {
            var result = new List<T>();
            foreach (TreeNodeAdv node in selectedNodes)
			{
                result.Add((T) node.ToTestSuiteEntry());
			}
            return result;
		}

		public static TestSuiteEntry ToTestSuiteEntry(this TreeNodeAdv nodeAdv)
		{
			// Goes through the node's TestSuiteNode and reads that node's Tag, so null is returned
			// when either step fails.
			TestSuiteNode nt = nodeAdv.ToTestSuiteNode();
			if(nt != null)
				return nt.Tag as TestSuiteEntry;

			return null;
		}

		/// <summary>
		/// Try to call the ScrollTo method for the <paramref name="node"/> and returns if the ScrollTo was successful.
		/// </summary>
		/// <param name="node">The tree view node to call the ScrollTo method on.</param>
		/// <param name="exception">The exception thrown during update.</param>
		/// <returns><c>true</c> if calling ScrollTo succeeded; otherwise, <c>false</c>.</returns>
		public static bool TryScrollTo(this TreeNodeAdv node, out Exception exception)
		{
			try
			{
				// Any exception from the tree is caught and handed back through the out parameter
				// instead of being rethrown.
				node.Tree.ScrollTo(node);
				exception = null;
				return true;
			}
			catch (Exception ex)
			{
				exception = ex;
				return false;
			}
		}

		/// <summary>
		/// Try to call the EnsureVisible method for the <paramref name="node"/> and returns if the EnsureVisible call was successful.
		/// </summary>
		/// <param name="node">The tree view node to call the EnsureVisible method on.</param>
		/// <param name="exception">The exception thrown during update.</param>
		/// <returns><c>true</c> if calling EnsureVisible succeeded; otherwise, <c>false</c>.</returns>
		public static bool TryEnsureVisible(this TreeNodeAdv node, out Exception exception)
		{
			try
			{
				// Same catch-and-return pattern as TryScrollTo, applied to EnsureVisible.
				node.Tree.EnsureVisible(node);
				exception = null;
				return true;
			}
			catch (Exception ex)
			{
				exception = ex;
				return false;
			}
		}

		/// <summary>
		/// Overload for the other tree node type; it reads the entry directly from the node's Tag.
		/// </summary>
		public static TestSuiteEntry ToTestSuiteEntry(this RanorexTreeNode node)
		{
			if(node != null)
				return node.Tag as TestSuiteEntry;

			return null;
		}

		public static bool HaveSameParentTestCase(TestSuiteEntry entry, TestSuiteEntry entry2)
		{
			// Both arguments are replaced by their parent test cases, and the result compares
			// those parents with ==.
			entry = TestSuiteEntryHierarchy.GetParentTestCase(entry);
			entry2 = TestSuiteEntryHierarchy.GetParentTestCase(entry2);
			if(entry == entry2)
				return true;

			return false;
		}
		#endregion

		#region Data binding methods

		/// <summary>
		/// Finds the combo box row for a data connector by matching connector names; items with no
		/// Tag stand for the no-source choice, which is picked when testCaseSource is null.
		/// </summary>
		public static int GetComboBoxIndexByDataConnectorName(DataConnector testCaseSource, ComboBox comboBoxSourceDataSource)
		{
            // If "TestCaseSource" is null, "(None)" should be chosen.
            string dataConnectorName = testCaseSource != null ? testCaseSource.Name : NoDataSourceName;

            for (int i = 0; i < comboBoxSourceDataSource.Items.Count; ++i)
            {
                DataSourceItem item = (DataSourceItem)comboBoxSourceDataSource.Items[i];

                if (item != null)
                {
                    // Choice with data connector.
                    if (item.Tag != null)
                    {
                        // Item tags hold DataConnectorConfigWrapper instances; an item whose
                        // wrapper has no DataCache cannot match any name.
                        DataCache itemDataCache = ((DataConnectorConfigWrapper)item.Tag).DataCache;

                        if (itemDataCache != null)
                        {
                            if (itemDataCache.Connector.Name == dataConnectorName)
                            {
                                return i;
                            }
                        }
                    }
                    // "(None)"
                    else
                    {
                        if (dataConnectorName == NoDataSourceName)
                        {
                            return i;
                        }
                    }
                }
            }

            // Fallback to "(None)".
            return 0;
        }
        #endregion

		#region Error handling

		public static void ShowErrorMessage(Exception exception)
		{
		    // The box shows the full exception message, combined by ExceptionHelper, under the
		    // test suite dialog title.
		    MessageBox.Show(ExceptionHelper.GetExceptionFullMessage(exception),
		                    TestSuiteDialogName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		#endregion

		#region Unique name

		/// <summary>
		/// Appends 1, 2, 3 to the original name until no header matches. For example, if
		/// "NewColumn" and "NewColumn1" exist, the result is "NewColumn2". Passing -1 as the index
		/// makes the check compare against every column.
		/// </summary>
		public static string MakeUniqueColumnHeaderName(string name, DataGridViewColumnCollection columns)
		{
			string newName = name;
			int count = 1;

			while(IsColumnHeaderNameUsed(newName, columns, -1) != null)
			{
                newName = name + count.ToString();
                count++;
			}
			return newName;
		}

		/// <summary>
		/// Same numbering scheme as MakeUniqueColumnHeaderName, but it checks the first cell of
		/// each row and skips the row at currentIndex, so the row being edited does not collide
		/// with itself.
		/// </summary>
		public static string MakeUniqueName(string name, int currentIndex, DataGridViewRowCollection rows)
		{
			string newName = name;
			int count = 1;

			while(IsNameUsed(newName, currentIndex, rows) != null)
			{
                newName = name + count.ToString();
                count++;
			}
			return newName;
		}

		#endregion

		#region Variables

		/// <summary>
		/// The first row whose first cell holds a ModuleVarItem with the same id causes a fresh
		/// GUID string to be returned in place of the id; otherwise the id is returned unchanged.
		/// </summary>
		public static CaseInsensitiveString GetUniqueModuleVarItemId(CaseInsensitiveString id, DataGridViewRowCollection rows)
		{
			foreach (DataGridViewRow row in rows)
			{
				var varItem = row.Cells[0].Value as ModuleVarItem;
				if (varItem != null && varItem.Id == id)
				{
					Guid uniqueGuid = Guid.NewGuid();
					return uniqueGuid.ToString();
				}
			}
			return id;
		}

	    #endregion

		#region DataGridView

		/// <summary>
		/// Sums the widths of all columns before the target's index, subtracts the horizontal
		/// scroll offset and adds the row header width when row headers are visible. Example:
		/// widths 100 and 80 before column 2, offset 30 and headers 40 wide give 100 + 80 - 30 + 40
		/// = 190.
		/// </summary>
		public static int CalculateColumnCoordX(DataGridView dataGridView, DataGridViewColumn column)
		{
			int result = 0;

			for(int i = 0; i < column.Index; i++)
			{
				result += dataGridView.Columns[i].Width;
			}

			result = result - dataGridView.HorizontalScrollingOffset;

			if(dataGridView.RowHeadersVisible)
				result += dataGridView.RowHeadersWidth;

			return result;
		}

		/// <summary>
		/// Vertical counterpart of CalculateColumnCoordX: sums the heights of the preceding rows,
		/// subtracts the vertical scroll offset and adds the column header height when headers are
		/// visible.
		/// </summary>
		public static int CalculateRowCoordY(DataGridView dataGridView, DataGridViewRow row)
		{
			int result = 0;

			for(int i = 0; i < row.Index; i++)
			{
				result += dataGridView.Rows[i].Height;
			}

			result = result - dataGridView.VerticalScrollingOffset;

			if(dataGridView.ColumnHeadersVisible)
				result += dataGridView.ColumnHeadersHeight;

			return result;
		}

		#endregion

		#region Ranorex Data Connector

		public static IEnumerable<DataConnectorBindingInfo> GetAvailableDataInfos(DataContext dataContext)
		{
			// Any exception while reading the column names is shown in an error box, and an empty
			// list is returned so callers can still enumerate the result.
			try { return dataContext.AvailableDataColumnNames; }
			catch(Exception ex) { ShowErrorMessage(ex); }

			return new List<DataConnectorBindingInfo>();
		}

		#endregion

		#region Update treeview and propertiesview

		/// <summary>
		/// Every node in the tree is detached from the update recorder, and then the model itself
		/// is detached. The model step is skipped when the tree has no model.
		/// </summary>
		public static void DetachNodesFromUpdateNodeObserver(TestingTreeView treeView)
		{
			foreach (TreeNodeAdv nodeAdv in treeView.AllNodes)
			{
				var node = nodeAdv.ToTestSuiteNode();
				// Remove observers from all nodes
				if (node != null)
				{
					UpdateTreeNodeRecorder.Instance.Detach(node);
				}
			}
			// Free memory
			if (treeView.Model != null)
			{
				UpdateTreeNodeRecorder.Instance.DetachModel((RanorexTreeModel) treeView.Model);
			}
		}

		public static DialogResult GetReloadExternalDialog(IWin32Window owner, string fileName)
		{
			// Yes/No question; callers decide from the returned DialogResult whether to reload the
			// file.
			return MessageBox.Show(owner, "File '" + fileName + "' has been modified by another program.\n" +
			                              "Do you want to reload it?", "Ranorex",
			                       MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}

		#endregion

		#region Index sorted nodes collection

		/// <summary>
		/// Copies the nodes into a new list and sorts it by Index. List.Sort is unstable, so nodes
		/// with equal indexes (for example, from different parents) may come out in any order.
		/// </summary>
		public static IList<TreeNodeAdv> GetIndexSortedNodesAdv(IEnumerable<TreeNodeAdv> nodesAdv)
		{
			var sortedList = new List<TreeNodeAdv>();
			sortedList.AddRange(nodesAdv);
			sortedList.Sort(delegate(TreeNodeAdv node1, TreeNodeAdv node2)
			                {
			                	return node1.Index.CompareTo(node2.Index);
			                });
            return sortedList;
		}

		/// <summary>
		/// The selected-row collection is copied first so the sort does not touch the grid's own
		/// collection; rows are ordered by Index.
		/// </summary>
		public static IList<DataGridViewRow> GetIndexSortedSelectedRows(DataGridViewSelectedRowCollection collection)
		{
			var rows = new List<DataGridViewRow>();
			foreach(DataGridViewRow row in collection)
			{
				rows.Add(row);
			}

			rows.Sort(delegate(DataGridViewRow row1, DataGridViewRow row2)
			          {
			          	return row1.Index.CompareTo(row2.Index);
			          });
            return rows;
		}

		#endregion

		#region Ranorex data binding

		/// <summary>
		/// Builds singular or plural bound and unbound labels for one module. When a
		/// ModuleGroupNode is found among the module and its ancestors, only that group's bindings
		/// with this module's id are counted; otherwise the module's own binding map is used.
		/// Example: 5 available variables and 2 matching group bindings give "Bound variables: 2"
		/// and "Unbound variables: 3".
		/// </summary>
		public static void GetModuleBindingText(TestModuleLeaf module, out string boundString, out string unboundString)
		{
			boundString = string.Empty;
			unboundString = string.Empty;

			int boundedGroupVarCount = 0;
			// FirstOrDefault takes the first ModuleGroupNode in the order GetCurrentAndAncestors
			// returns them.
			var decisionModuleGroup = Ranorex.Core.Testing.TestSuiteEntryHierarchy.GetCurrentAndAncestors(module).OfType<ModuleGroupNode>().FirstOrDefault();
			if (decisionModuleGroup != null)
			{
				foreach (var moduleVarItem in decisionModuleGroup.BoundGroupVariablesAndConstantValues)
				{
					if (moduleVarItem.ModuleId == module.Id)
						boundedGroupVarCount++;
				}
			}
			else
			{
				boundedGroupVarCount = module.DataBindingMap.Count;
			}
			// Counts of zero or below leave the matching output empty, because only 1 or more
			// produces a label.
			int unboundCount = module.AvailableModuleVariables.Count - boundedGroupVarCount;

			string bound = null;
			string unbound = null;

			if(boundedGroupVarCount == 1)
			{
			    bound = $"Bound variable: {boundedGroupVarCount}";
			}
			else if(boundedGroupVarCount > 1)
			{
			    bound = $"Bound variables: {boundedGroupVarCount}";
			}

			if(unboundCount == 1)
			{
			    unbound = $"Unbound variable: {unboundCount}";
			}
			else if(unboundCount > 1)
			{
			    unbound = $"Unbound variables: {unboundCount}";
			}

		    if (bound != null)
		    {
		        boundString = bound;
		    }
		    if (unbound != null)
		    {
		        unboundString = unbound;
		    }
		}

	    #endregion

		#region Test Suite using List<string>

		/// <summary>
		/// A null list gives an empty result, and null items are skipped, so the output can be
		/// shorter than the input.
		/// </summary>
		public static ICollection<string> ConvertStringList(ICollection<CaseInsensitiveString> list)
		{
            IList<string> result = new List<string>();
			if(list != null)
			{
				foreach(CaseInsensitiveString value in list)
				{
				    if(value != null)
				    {
				        result.Add(value.ToString());
				    }
				}
			}
            return result;
		}
		#endregion

        #region Data Connector
        /// <summary>
        /// Rebuilds the menu with one item per registered data connector config: the label comes
        /// from the config type's DisplayNameAttribute (null when absent), and the Tag holds the
        /// type for the click handler.
        /// </summary>
        public static void SetNewDataConnectorContextMenu(ContextMenuStrip contextMenu)
        {
            try
            {
                ArrayList menuItems = new ArrayList();
                contextMenu.Items.Clear();

                foreach (string configName in DataConnectorConfigFactory.RegisteredDataSourceConfigNames)
                {
                    // A config is created only to learn its runtime type, which carries the
                    // display name attribute.
                    Type configType = DataConnectorConfigFactory.CreateDataConnectorConfig(configName).GetType();
                    object[] attributes = configType.GetCustomAttributes(typeof(DisplayNameAttribute), false);
                    string displayName = null;
                    if (attributes.Length != 0 && attributes[0] is DisplayNameAttribute)
                    {
                        displayName = ((DisplayNameAttribute)attributes[0]).DisplayName;
                    }

                    ToolStripMenuItem menuItem = new ToolStripMenuItem(displayName) { Tag = configType };
                    menuItems.Add(menuItem);
                }

                // The separator goes after the first registered entry, which keeps its place; only
                // the entries from index 2 onward are sorted with DataConnectorMenuItemComparer.
                menuItems.Insert(1, new ToolStripSeparator());
                menuItems.Sort(2, menuItems.Count - 2, new DataConnectorMenuItemComparer());

                foreach (object item in menuItems)
                {
                    contextMenu.Items.Add((ToolStripItem)item);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Exact, case-sensitive name match; -1 means no config carries that connector name.
        /// </summary>
        internal static int GetConfigListIndexByDataConnectorName(string dataConnectorName, IList<DataConnectorConfigWrapper> dataConnectorConfigList)
        {
            for (int i = 0; i < dataConnectorConfigList.Count; ++i)
            {
                if (dataConnectorConfigList[i].ConnectorName == dataConnectorName)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Make unique data connector name.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="dataConnectorConfigList">Data connector config list to check against.</param>
        /// <returns>Unique data connector name.</returns>
        internal static string MakeUniqueDataConnectorName(string name, IList<DataConnectorConfigWrapper> dataConnectorConfigList)
        {
            // The name is first normalized with FixNameWithMinimalReplaceSet. Retry candidates are
            // built from the name as passed in, with a counter appended, and
            // IsDataConnectorNameUsed normalizes each candidate again before comparing.
            string fixName = StringTools2.FixNameWithMinimalReplaceSet(name);
            string tempName = fixName;

            int count = 1;

            // Check if name is already used
            while (IsDataConnectorNameUsed(tempName, dataConnectorConfigList) != null)
            {
                // Make new name
                tempName = name + count.ToString();
                count++;
            }
            return tempName;
        }

        /// <summary>
        /// Returns an error message when the normalized name is already taken and null when it is
        /// free, so a null result means the name can be used.
        /// </summary>
        internal static string IsDataConnectorNameUsed(string name, IList<DataConnectorConfigWrapper> dataConnectorConfigList)
        {
            string fixName = StringTools2.FixNameWithMinimalReplaceSet(name);

            foreach (DataConnectorConfigWrapper wrapper in dataConnectorConfigList)
            {
                if (wrapper.ConnectorName == fixName)
                {
                    return "The name '" + fixName + "' is already used.";
                }
            }
            return null;
        }

        /// <summary>
        /// Header texts are compared case-sensitively; the column whose index equals currentIndex
        /// is ignored, and -1 matches no column.
        /// </summary>
        internal static string IsColumnHeaderNameUsed(string name, DataGridViewColumnCollection columns, int currentIndex)
        {
            foreach (DataGridViewColumn column in columns)
            {
                if (column.Index != currentIndex && name == column.HeaderText)
                {
                    return "The name '" + name + "' is already used.";
                }
            }
            return null;
        }

        /// <summary>
        /// Compares against each other row's formatted first-cell value, so the check sees what the
        /// grid displays rather than the raw cell value.
        /// </summary>
        internal static string IsNameUsed(string currentName, int currentIndex, DataGridViewRowCollection rows)
        {
            foreach (DataGridViewRow row in rows)
            {
                if (currentIndex != row.Index)
                {
                    DataGridViewCell nameCell = row.Cells[0];

                    if (currentName == nameCell.FormattedValue.ToString())
                    {
                        return "The name '" + currentName + "' is already used.";
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Never returns null: a null Columns value or a failure while reading it gives an empty
        /// collection, and a failure is logged as a warning.
        /// </summary>
        internal static ColumnCollection GetDataCacheColumns(DataCache dataCache)
        {
            try {
                if (dataCache.Columns!=null) {
                    return dataCache.Columns;
                } 
            } catch (Exception ex) {
                // The message lambda is evaluated only if the warning level is enabled.
                logger.Warn(() => "Could not load data columns. " + ex);
            }

            return new ColumnCollection();
        }

        /// <summary>
        /// Distinguishes two outcomes: a null Rows value gives an empty collection, while a failure
        /// gives null after logging and, when an owner control is given, showing an error box.
        /// </summary>
        internal static RowCollection GetDataCacheRows(DataCache dataCache, Control owner)
        {
            try { 
                if (dataCache.Rows!=null) {
                    return dataCache.Rows;
                } 
            } catch (Exception ex) {
                logger.Warn(() => "Could not load data rows. " + ex);

                if (owner != null)
                { 
                    // Invoke runs the error box on the owner's UI thread and blocks this thread
                    // until the box is closed.
                    owner.Invoke((MethodInvoker)delegate
                    {
                        TestSuiteUtil.ShowErrorMessage(ex);
                    }); 
                }

                return null;
            }

            return new RowCollection(null);
        }
        #endregion       

        /// <summary>
        /// Empties every binding list of the group but keeps the dictionary keys, so the group
        /// still lists its variables with nothing bound.
        /// </summary>
        internal static void ClearDataBindings(ModuleGroupNode moduleGroupNode)
        {
            // Clear available and bound variables.
            foreach (var varList in moduleGroupNode.ModuleGroupVariableBindings)
            {
                varList.Value.Clear();
            }
            foreach (var varList in moduleGroupNode.ConstantValueBindings)
            {
                varList.Value.Clear();
            }
        }

        /// <summary>
        /// Set data connectors.
        /// </summary>
        internal static void SetDataConnectors(IList<DataConnectorConfigWrapper> dataConnectorConfigList, TestSuite testSuite)
        {
            // Remove all data connectors.
            testSuite.DataConnectorManager.ClearDataConnectorsInternal();

            // Add changed data connectors.
            foreach (DataConnectorConfigWrapper dataConnectorWrapper in dataConnectorConfigList)
            {
                // Wrappers without a DataCache are not added back, so their connectors are gone
                // after this call.
                if (dataConnectorWrapper.DataCache != null)
                {
                    testSuite.DataConnectorManager.AddDataConnectorCacheInternal(dataConnectorWrapper.DataCache);
                }
            }
        }

        /// <summary>
        /// Applies the enabled flag to each selected module leaf and to every module below each
        /// selected container. Returns true when at least one module was changed, so callers can
        /// tell whether the selection held any modules.
        /// </summary>
        internal static bool SetSelectedModulesEnableState(ReadOnlyCollection<TreeNodeAdv> nodes, bool enabled)
        {
            bool somethingSelected = false;
            foreach (TreeNodeAdv node in nodes)
            {
                TestSuiteEntry entry = node.ToTestSuiteEntry();

                // If entry is test module leaf or group node get all 
                // children including itself.
                List<TestModuleLeaf> testModuleList = new List<TestModuleLeaf>();
                if (entry is TestModuleLeaf)
                {
                    testModuleList.Add((TestModuleLeaf)entry);
                }
                // The same list receives the descendants, so a module leaf and its descendant
                // modules are updated together.
                TestSuiteEntryHierarchy.AddDescendantEntries(testModuleList, entry as TestSuiteEntryContainer);

                // Set enable state for all selected test modules.
                foreach (TestModuleLeaf testModule in testModuleList)
                {
                    testModule.Enabled = enabled;
                    somethingSelected = true;
                }
            }

            return somethingSelected;
        }

        internal static void SetModuleEnableDisableStyle(this Aga.Controls.Tree.NodeControls.DrawEventArgs e)
        {
            SetModuleEnableDisableStyle(e, null);
        }

        /// <summary>
        /// Disabled modules, and setup or teardown nodes whose modules are all disabled, get the
        /// deactivated color and font, either on the binding control when one is given or on the
        /// draw arguments. Enabled modules only restyle the binding control with separate bound,
        /// unbound and separator colors; the draw arguments keep their defaults.
        /// </summary>
        internal static void SetModuleEnableDisableStyle(this Aga.Controls.Tree.NodeControls.DrawEventArgs e, NodeDataBindingTextBox dataBindingControl)
        {
            TestModuleLeaf testModule = e.Node.ToTestSuiteEntry() as TestModuleLeaf;

            TestSuiteEntry entry = e.Node.ToTestSuiteEntry();
            bool isSetupOrTearDown = entry is SetupNode || entry is TearDownNode;

            if (testModule != null || isSetupOrTearDown)
            {
                if ((testModule != null && !testModule.Enabled) ||
                    isSetupOrTearDown && entry.AllModulesDisabled())
                {
                    if (dataBindingControl != null)
                    {
                        dataBindingControl.SetTextColor(TestingTreeView.DeactivateModuleColor);
                        dataBindingControl.Font = TestingTreeView.DeactivateModuleFont;
                    }
                    else
                    {
                        e.TextColor = TestingTreeView.DeactivateModuleColor;
                        e.Font = TestingTreeView.DeactivateModuleFont;
                    }
                }
                else
                {
                    if (dataBindingControl != null)
                    {
                        dataBindingControl.SetTextColor(TestingTreeView.ModuleBoundColor, TestingTreeView.ModuleUnboundColor, TestingTreeView.ModuleSeparatorColor);
                        dataBindingControl.Font = TestingTreeView.ModuleFont;
                    }
                }
            }
        }

        /// <summary>
        /// The grayscale image is used only for disabled module leaves that have one; every other
        /// node, including a disabled module without a grayscale image, gets its normal image.
        /// </summary>
        internal static void SetModuleGrayscaleIcon(this Aga.Controls.Tree.NodeControls.NodeControlValueEventArgs e)
        {
            TestSuiteNode testSuiteNode = (TestSuiteNode)e.Node.Tag;
            TestModuleLeaf testModule = testSuiteNode.Entry as TestModuleLeaf;

            if (testModule != null && !testModule.Enabled && testSuiteNode.GrayScaleImage != null)
            {
                e.Value = testSuiteNode.GrayScaleImage;
            }
            else
            {
                e.Value = testSuiteNode.Image;
            }
        }

        /// <summary>
        /// The value is left untouched when the tree node has no Tag.
        /// </summary>
        internal static void SetModuleConditionIcon(Aga.Controls.Tree.NodeControls.NodeControlValueEventArgs e)
        {
            TestSuiteNode testSuiteNode = (TestSuiteNode)e.Node.Tag;
            if (testSuiteNode != null)
            {
                e.Value = testSuiteNode.ConditionImage;
            }
        }

        /// <summary>
        /// Same pattern as SetModuleConditionIcon, using the integration image.
        /// </summary>
        internal static void SetModuleIntegrationIcon(Aga.Controls.Tree.NodeControls.NodeControlValueEventArgs e)
        {
            TestSuiteNode testSuiteNode = (TestSuiteNode)e.Node.Tag;
            if (testSuiteNode != null)
            {
                e.Value = testSuiteNode.IntegrationImage;
            }
        }

        /// <summary>
        /// Gets whether all nodes are assignable to type.
        /// </summary>
        /// <param name="nodes">Collection of nodes to be checked.</param>
        /// <param name="type">Type to check.</param>
        /// <returns>Returns booelan whether all items are from assignable to type.</returns>
        internal static bool IsAssignableFromAllNodes(IEnumerable<TreeNodeAdv> nodes, Type type)
        {
            foreach (TreeNodeAdv node in nodes)
            {
                var entry = node.ToTestSuiteEntry();
                Type entryType = entry.GetType();

                if (!type.IsAssignableFrom(entryType))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets whether node entries are from given type.
        /// </summary>
        /// <param name="nodes">Collection of nodes to be checked.</param>
        /// <param name="type">Type to check.</param>
        /// <returns>
        /// Returns <c>true</c> if all types of <paramref name="nodes"/> are equal to <paramref name="type"/>; otherwise <c>false</c>.
        /// </returns>
        /// <remarks>Returns <c>false</c> if <paramref name="nodes"/> is an empty collection.</remarks>
        internal static bool NodesAllFromType(IEnumerable<TreeNodeAdv> nodes, Type type)
        {
            if (!nodes.Any())
            {
                return false;
            }

            foreach (TreeNodeAdv node in nodes)
            {
                TestSuiteEntry entry = node.ToTestSuiteEntry();

                if (entry != null && entry.GetType().FullName != type.FullName)
                {
                    return false;
                }
            }
            return true;
        }

		/// <summary>
		/// Rule: if last item is not a separator add a new one.
		/// </summary>
		internal static void AddMenuSeparator(this ToolStripItemCollection menuStripItems)
		{
			// An empty collection gets no separator, which keeps menus from starting with one or
			// repeating one.
			if(menuStripItems.Count > 0 &&
			   !(menuStripItems[menuStripItems.Count - 1] is ToolStripSeparator))
			{
				menuStripItems.Add(new ToolStripSeparator());
			}
		}

		/// <summary>
		/// Gets the drop down width for the given <paramref name="comboBox"/>.
		/// </summary>
		/// <param name="comboBox">Combobox to get its required drop down width for.</param>
		/// <returns>
		/// Drop down width for the given <paramref name="comboBox"/>.
		/// </returns>
		internal static int GetDropDownWidth(ComboBox comboBox)
		{
			// Starts at 1, so an empty combo box yields width 1; otherwise the result is the
			// widest item text measured with the combo box's font.
			int width = 1;
			foreach(var item in comboBox.Items)
			{
				int itemWidth = TextRenderer.MeasureText(item.ToString(), comboBox.Font).Width;
				if (itemWidth > width)
				{
					width = itemWidth;
				}
			}

			return width;
		}

        /// <summary>
        /// Fills a newly created editor with the comment of the tree's current node; when there is
        /// no editor or the node has no entry, nothing changes.
        /// </summary>
        internal static void SetMultiLineComment(this NodeTextEditorAdv.CreateEditorEventArgs e, TreeViewAdv treeView)
        {
            INodeTextBoxControl nodeTextEditor = e.Editor;
            if (nodeTextEditor != null)
            {
                // column 0 has cell TextBox with MultiLine style, set text and font
                TestSuiteEntry entry = treeView.CurrentNode.ToTestSuiteEntry();
                if (entry != null)
                {
                    nodeTextEditor.Text = entry.Comment;
                }
            }
	    }

		/// <summary>
		/// Reference inequality skips currentVar itself, so it does not count as its own duplicate;
		/// names are compared case-sensitively with ==.
		/// </summary>
		internal static bool EqualModuleVariableNameExists(ModuleVarItem currentVar, ModuleVarItemList collection)
		{
			foreach (ModuleVarItem var in collection)
			{
				if (var != null && var != currentVar && var.Name == currentVar.Name)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
        /// Create a copy of given data connector config list.
        /// </summary>
        /// <param name="configList">data connector config list</param>
		/// <param name="includeRows">specifies whether the row data ios also copied</param>
		/// <returns>List of copied DataConnectorConfigWrappers.</returns>
		internal static List<DataConnectorConfigWrapper> CopyDataConnectorConfigList(
		    IList<DataConnectorConfigWrapper> configList, bool includeRows = true)
		{
			var result = new List<DataConnectorConfigWrapper>();
			foreach (DataConnectorConfigWrapper config in configList)
			{
				DataCache dataCache = null;
				if (config.DataCache != null)
				{
				    dataCache = config.DataCache.CreateCopy(includeRows);
				}

			    var newConfig = new DataConnectorConfigWrapper(config.ConnectorFactoryKey, dataCache)
			                                                {
			                                                    IsReloadDataRequired = config.IsReloadDataRequired,
			                                                    IsDataDirty = config.IsDataDirty
			                                                };
				result.Add(newConfig);
			}
			return result;
		}

		/// <summary>
		/// Creates a throwaway config with the type's parameterless constructor and disposes it
		/// afterwards. The factory identifier is used when the config implements
		/// IFactoryIdentifier; otherwise its connector type name is used.
		/// </summary>
		internal static string GetFactoryIdentifierForDataConnector(Type configType)
		{
			using (var config = (DataConnectorConfig) Activator.CreateInstance(configType))
			{
				return config is IFactoryIdentifier ? ((IFactoryIdentifier) config).GetFactoryIdentifier() : config.ConnectorTypeName;
			}
		}

		#region TestSuite data hierarchy calculation
		/// <summary>
		/// Totals the bindings and available variables for the entry plus every descendant that
		/// implements ICheckableEntryHost; each one is summed through GetTestCaseBindingInfo.
		/// </summary>
		private static void GetTestCaseAndDecendantsBindingInfo(TestSuiteEntry entry, out int bindingCount, out int availableVariables)
		{
			bindingCount = 0;
			availableVariables = 0;

			// infos for current testcase
			GetTestCaseBindingInfo(entry, ref bindingCount, ref availableVariables);

			// infos for testcase children
			if (entry is ICheckableEntryHost)
			{
				var testCases = TestSuiteEntryHierarchy.GetDescendants(entry).OfType<ICheckableEntryHost>().ToList();
				foreach (var subEntry in testCases)
				{
					GetTestCaseBindingInfo((TestSuiteEntry) subEntry, ref bindingCount, ref availableVariables);
				}
			}
		}

		/// <summary>
		/// Adds to the running totals: a test case adds the counts of all its modules, and a module
		/// container adds its direct module children plus, for a group, its bound group variables
		/// and constants to the binding count.
		/// </summary>
		private static void GetTestCaseBindingInfo(TestSuiteEntry entry, ref int bindingCount, ref int availableVariables)
		{
			var testCase = entry as TestCaseNode;
			if (testCase != null)
			{
				foreach (var module in testCase.AllModules)
				{
					bindingCount += module.DataBindingMap.Count;
					availableVariables += module.AvailableModuleVariables.Count;
				}
			}
			var group = entry as ITestSuiteModuleContainer;
			if (group != null)
			{
				foreach (var child in ((TestSuiteEntryContainer) entry).Children)
				{
					var module = child as TestModuleLeaf;
					if (module != null)
					{
						bindingCount += module.DataBindingMap.Count;
						availableVariables += module.AvailableModuleVariables.Count;
					}
				}
				// Has group node group variable bindings?
				var moduleGroupNode = group as ModuleGroupNode;
				if (moduleGroupNode != null)
				{
					bindingCount += moduleGroupNode.BoundGroupVariablesAndConstantValues.Count;
				}
			}
		}

        #endregion
    }
}
