/*
 * Shows the license entries reported by a license service in a sortable list, and lets the user
 * add keys, load license files, uninstall or renew licenses, and dump lease logs through that
 * service. The service client is created lazily by ServerInterface and dropped on failure;
 * UpdateServerState then enables or disables the controls from Connected, and a timer keeps
 * calling UpdateLicenseInfos, which rebuilds the list and reconnects. A separate tab keeps
 * per-license IP lists in a JSON file next to the executable. Those lists pass from grid rows to a
 * DataTable, then to LicenseData/HostStatus objects, then to JSON, through ReadFile, WriteFile and
 * DeleteRow.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Infralution.Licensing;
using Newtonsoft.Json;
using Ranorex;
using Ranorex.Controls;
using Ranorex.Core;
using Ranorex.Core.License;
using Ranorex.Core.Utils.Help;
using Ranorex.Licensing;
using Ranorex.Tools.LicenseService;
using static Ranorex.Core.Util;
using System.Collections.Generic;
using Data = System.Data;

namespace Ranorex.LicenseManager {
    /// <summary>
    /// UI for the <see cref="Ranorex.LicenseManager"/>.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form {
        /// <summary><see cref="OpenFileDialog.Filter"/>Filter for <see cref="OpenFileDialog"/> to find license files (*.lic)</summary>
        private const string licenseFileFilter = "License Files|*.lic";

        /// <summary>
        /// Used by UpdateLicenseInfos to log the exception before the connection is dropped.
        /// </summary>
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Orders lvLicenses items by the ordinal text of one column and draws the sort arrow in
        /// the native header. Assigning the same column again flips the direction; assigning a
        /// different column keeps the current direction.
        /// </summary>
        private class ListViewItemComparer : System.Collections.IComparer {
            #region ListView columns sorting
            /// <summary>
            /// Win32 header constants: HDI_FORMAT limits HDM_GETITEM/HDM_SETITEM to the fmt field,
            /// and the HDF_SORTUP/HDF_SORTDOWN flags in fmt select the arrow shown.
            /// </summary>
            public const int HDI_FORMAT = 0x0004;
            public const int HDF_LEFT = 0x0000;
            public const int HDF_STRING = 0x4000;

            public const int HDF_SORTUP = 0x0400;
            public const int HDF_SORTDOWN = 0x0200;

            /// <summary>
            /// LVM_GETHEADER returns the handle of the list view's header control, which the HDM_*
            /// messages are sent to.
            /// </summary>
            public const int LVM_GETHEADER = 0x101F;
            public const int HDM_GETITEM = 0x120B;
            public const int HDM_SETITEM = 0x120C;

            /// <summary>
            /// Field order must match the native header item layout for marshalling; only mask and
            /// fmt are written from managed code.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct HDITEM {
                public int mask;
                public readonly int cxy;

                [MarshalAs(UnmanagedType.LPTStr)]
                public readonly string pszText;
                public readonly IntPtr hbm;
                public readonly int cchTextMax;
                public int fmt;
                public readonly int lParam;
                public readonly int iImage;
                public readonly int iOrder;
            }

            /// <summary>
            /// Overload used only for LVM_GETHEADER, where both parameters are zero and the result
            /// is the header handle.
            /// </summary>
            [DllImport("user32.dll", EntryPoint = "SendMessage")]
            private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

            /// <summary>
            /// Passes the struct by reference so HDM_GETITEM can fill fmt and HDM_SETITEM can read
            /// it back.
            /// </summary>
            [DllImport("user32.dll", EntryPoint = "SendMessage")]
            private static extern IntPtr SendMessageITEM(IntPtr Handle, int msg, IntPtr wParam, ref HDITEM lParam);

            #endregion

            private readonly System.Windows.Forms.ListView listView;
            /// <summary>
            /// -1 means no column has been sorted yet, so SetSortIcons skips clearing a previous
            /// column on the first assignment.
            /// </summary>
            private int column = -1;
            private bool sortAscending = true;

            /// <summary>
            /// Column starts at -1, so assigning 0 here does not flip the direction: column 0 gets
            /// the ascending arrow at construction.
            /// </summary>
            public ListViewItemComparer(System.Windows.Forms.ListView listView) {
                this.listView = listView;
                this.Column = 0;
            }

            public int Column {
                get {
                    return this.column;
                }

                // SetSortIcons runs before the field is updated so it receives both the old and
                // the new index. Example: column 2 ascending, click 2 gives descending; then click
                // 4 keeps descending and moves the arrow to column 4.
                set {
                    //if the the column which should be sorted is the same as before, just invert the sortorder
                    if (this.column == value) {
                        this.SortAscending = !this.SortAscending;
                    }

                    this.SetSortIcons(this.column, value);
                    this.column = value;
                }
            }

            public bool SortAscending {
                get {
                    return this.sortAscending;
                }

                set {
                    this.sortAscending = value;
                }
            }

            /// <summary>
            /// Ordinal comparison uses character codes, so "10" sorts before "9" and uppercase
            /// before lowercase; descending order just negates the result.
            /// </summary>
            public int Compare(object x, object y) {
                var result = string.CompareOrdinal(((System.Windows.Forms.ListViewItem)x).SubItems[this.Column].Text,
                                           ((System.Windows.Forms.ListViewItem)y).SubItems[this.Column].Text);
                if (!this.SortAscending)
                    result *= (-1);
                return result;
            }

            /// <summary>
            /// Reads the current fmt before changing it so alignment and text bits are preserved,
            /// and sets exactly one arrow flag while clearing the other.
            /// </summary>
            private void SetSortIcons(int previouslySortedColumn, int newSortColumn) {
                var header = SendMessage(this.listView.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
                IntPtr newSortColumnPtr = new IntPtr(newSortColumn);
                var previouslySortedColumnPtr = new IntPtr(previouslySortedColumn);
                HDITEM columnHeaderItem;

                // The old column is cleared only when it exists and differs; when the same column
                // is clicked again, its arrow is simply replaced below.
                if (previouslySortedColumn != -1 && previouslySortedColumn != newSortColumn) {
                    //remove sort icons from previously sorted column
                    columnHeaderItem = new HDITEM {
                        mask = HDI_FORMAT
                    };
                    SendMessageITEM(header, HDM_GETITEM, previouslySortedColumnPtr, ref columnHeaderItem);
                    columnHeaderItem.fmt &= ~(HDF_SORTUP | HDF_SORTDOWN);
                    SendMessageITEM(header, HDM_SETITEM, previouslySortedColumnPtr, ref columnHeaderItem);
                }

                //set sort icon to newly sorted column
                columnHeaderItem = new HDITEM {mask = HDI_FORMAT};
                SendMessageITEM(header, HDM_GETITEM, newSortColumnPtr, ref columnHeaderItem);
                if (sortAscending) {
                    columnHeaderItem.fmt &= ~HDF_SORTDOWN;
                    columnHeaderItem.fmt |= HDF_SORTUP;
                } else {
                    columnHeaderItem.fmt &= ~HDF_SORTUP;
                    columnHeaderItem.fmt |= HDF_SORTDOWN;
                }

                SendMessageITEM(header, HDM_SETITEM, newSortColumnPtr, ref columnHeaderItem);
            }
        }

        /// <summary>
        /// Installed as lvLicenses.ListViewItemSorter in the constructor; lvLicenses_ColumnClick
        /// changes its column before re-sorting.
        /// </summary>
        private readonly ListViewItemComparer comparer;

        private int totalCheckBoxes;
        private int totalCheckedCheckBoxes;
        /// <summary>
        /// Cached service client. Null means not connected; error paths set it back to null so the
        /// next ServerInterface access creates a new client.
        /// </summary>
        private IRanorexLicenseService srv;

        /// <summary>
        /// When true, DgvSelectAllCellValueChanged skips the per-row handling.
        /// </summary>
        private bool isHeaderCheckBoxClicked;

	    /// <summary>
	    /// JSON shape of one entry in the IP file: a license key and its hosts. HostsList is a
	    /// public field, which Json.NET serializes just like the property.
	    /// </summary>
	    public class LicenseData
        {
            public string LicenseKeyName { get; set; }
            public List<HostStatus> HostsList = new List<HostStatus>();
        }

        /// <summary>
        /// One IP address under a license key, with the state of its grid checkbox.
        /// </summary>
        public class HostStatus
        {
            public string IP { get; set; }
            public bool IsEnabled { get; set; }
        }

        /// <summary>
        /// Directory of the entry assembly; the IP file is read from and written to this folder.
        /// </summary>
        private string execDirectory = new FileInfo(Assembly.GetEntryAssembly().Location).Directory.ToString();

        /// <summary>
        /// File name of the IP list, always combined with execDirectory before use.
        /// </summary>
        private string licensedIPs = "LicensorInfo.json";

        /// <summary>
        /// Removes any items left by the designer, then installs the comparer, whose constructor
        /// already marks column 0 as sorted ascending.
        /// </summary>
        public MainForm() {
            InitializeComponent();
            this.lvLicenses.Items.Clear();
            this.comparer = new ListViewItemComparer(this.lvLicenses);
            this.lvLicenses.ListViewItemSorter = this.comparer;
        }

        /// <summary>
        /// Processes dialog box keys.
        /// </summary>
        /// <param name="msg">The windows message to Process.</param>
        /// <param name="keyData">The key combination.</param>
        /// <returns>True if the key combination was Processed, false otherwise.</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            // F1 opens online help, but the key is still passed to the base, so it is not consumed
            // here.
            if (keyData == Keys.F1) {
                HelpService.ShowOnlineHelp(HelpKeywords.RanorexInstallAFloatingLicense);
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Creates the IPC client only when none is cached; after a failure sets srv to null, the
        /// next access tries again.
        /// </summary>
        private IRanorexLicenseService ServerInterface {
            get {
                if (null == srv) {
                    srv =
                        IpcRemotingService.GetClientInterface<IRanorexLicenseService>("RxLicenseService",
                            "RanorexLicenseService", true);
                }

                return srv;
            }
        }

        /// <summary>
        /// Reports only whether a client object is cached, not whether the service currently
        /// answers.
        /// </summary>
        private bool Connected {
            get { return srv != null; }
        }

        /// <summary>
        /// Falls back to the raw key if masking throws, so the error message for a malformed key
        /// can still be built.
        /// </summary>
        private static string TryMaskKey(string key) {
            try {
                return LicenseHelper.MaskKey(key);
            } catch (Exception) {
                return key;
            }
        }

	    /// <summary>
	    /// UpdateLicenseInfos runs first so that Connected is settled before UpdateTextBoxKeys
	    /// decides whether buttonAdd is enabled. The grid handlers are attached here rather than in
	    /// InitializeComponent.
	    /// </summary>
	    private void MainForm_Load(object sender, System.EventArgs e) {
            this.UpdateLicenseInfos();
            this.UpdateTextBoxKeys(false);
            this.UpdateTitle();
            dataGridViewRestrictIPs.CellValueChanged += DgvSelectAllCellValueChanged;
            dataGridViewRestrictIPs.CurrentCellDirtyStateChanged += DgvSelectAllCurrentCellDirtyStateChanged;
        }

	    private void UpdateTitle(){
			if(!string.IsNullOrEmpty("")){
				this.Text += " - ";
			}
		}

		/// <summary>
		/// Updates the ListView by reading license file entries from the LicenseService.
		/// </summary>
		private void UpdateLicenseInfos() {
	        // Layout is suspended while items are reused, added and removed, and resumed in
	        // finally even if the service call throws.
	        this.lvLicenses.SuspendLayout();
			try {
				// The result is keyed by serial number, which RemoveItemsNotInInfos checks against
				// each item's Tag.
				var infos = this.ServerInterface.GetLicenseInfos();

				//deletes only the removed licenses
				RemoveItemsNotInInfos(infos);
				// The combo box of keys for the IP tab is rebuilt from scratch on every refresh,
				// one entry per license.
				this.LicenseList.Items.Clear();
				//add license file entries to the LicenseManager ListView
				foreach (var info in infos.Values) {
					var finfo = info;
					// find existing item
					ListViewItem[] itemsfound = lvLicenses.Items.Find(finfo.SerialNo.ToString(), false);
					ListViewItem item;
					if (itemsfound.Length > 0) {
						// reuse item if exists
						item = itemsfound[0];
					} else {
						// create new item if not
						item = new ListViewItem(new string[6]);
						lvLicenses.Items.Add(item);
					}

					item.Name = finfo.SerialNo.ToString(); // serial no as item key
					item.Tag = finfo; // attach the whole format info
					item.SubItems[0].Text = finfo.ProductName;
					item.SubItems[2].Text = finfo.Key;
					item.SubItems[3].Text = finfo.Status;
					item.SubItems[4].Text = finfo.LicensedTo;
					// The expiration value is treated as UTC, converted to local time and shown in
					// the short date pattern; a missing date leaves the cell empty.
					item.SubItems[5].Text = !finfo.ExpirationDate.HasValue
					                            ? string.Empty
					                            : System.DateTime.SpecifyKind(finfo.ExpirationDate.Value, DateTimeKind.Utc)
					                                      .ToLocalTime()
					                                      .ToString("d");
					var status = finfo.Status;

					LicenseList.Items.Add(finfo.Key);

					//color the license state
					if (status == "Free" || status.Trim().StartsWith("0")) {
						item.BackColor = Color.LightGreen;
					} else if (status == "Locked") {
						item.BackColor = Color.LightCoral;
					} else {
						item.BackColor = Color.LightBlue;
					}

					// The backslash makes "/" a literal instead of the culture's date separator,
					// so a date in March 2025 always shows as "2025/03".
					var validuntil = finfo.Epoch.EpochValidUntil();
					item.SubItems[1].Text = validuntil.Date.ToString(@"yyyy\/MM");
				}

				// Re-sorts with the current comparer column, because updated texts may change the
				// order.
				this.lvLicenses.Sort();
			} catch (Exception ex) {
				logger.Warn(() => $"UpdateLicenseInfos failed: {ex}");
				this.srv = null;
			} finally {
                this.lvLicenses.ResumeLayout();
			}

            // Runs after finally so the enabled state reflects whether this refresh succeeded.
            this.UpdateServerState();
		}

		/// <summary>
		/// Removes all <see cref="ListViewItem"/> from <see cref="lvLicenses"/> which are not present in the given <paramref name="infos"/>.
		/// </summary>
		/// <param name="infos">The infos.</param>
		private void RemoveItemsNotInInfos(System.Collections.Generic.Dictionary<int, FormattedLicenseInfo> infos) {
			// Items are collected first and removed afterwards, because removing during
			// enumeration of Items would change the collection being walked.
			var removeItems = new System.Collections.Generic.List<ListViewItem>();
			foreach (ListViewItem item in this.lvLicenses.Items) {
				// Each item's Tag is set to its FormattedLicenseInfo by UpdateLicenseInfos, so the
				// cast holds for every item in the list.
				if (!infos.ContainsKey(((FormattedLicenseInfo)item.Tag).SerialNo)) {
					removeItems.Add(item);
				}
			}

			foreach (var item in removeItems) {
				item.Remove();
			}
		}

		/// <summary>
		/// Sets all properties of a <see cref="ListViewItem.ListViewSubItem"/> to the all subitems.
		/// Expects the sub item of index 0 to have its properties set already.
		/// </summary>
		/// <param name="item">The parent item.</param>
		private void SetStyleOnAllSubItems(ListViewItem item) {
			foreach(ListViewItem.ListViewSubItem subitem in item.SubItems){
				subitem.BackColor = item.BackColor;
				subitem.ForeColor = item.ForeColor;
				subitem.Font = item.Font;
			}
		}

		/// <summary>
		/// Updates the form according to the connection state of this class.
		/// </summary>
		private void UpdateServerState () {
			// Connected is read once, so all controls below are switched by the same value.
			var connected = this.Connected;
			this.lvLicenses.Enabled = connected;
			this.textBoxKeys.Enabled = connected;
			this.labelNotConnected.Visible = !connected;
			this.contextMenuStrip.Enabled = connected;
			this.buttonLoad.Enabled = connected;
			this.btnDumpLeasesLog.Enabled = connected;
			this.UpdateButtonAdd(connected);
            // Also rebuilds the clients pane, which is emptied while the list is disabled.
            this.UpdateOnSelectedLicenseChanged();
        }

		/// <summary>
		/// Checks conditions and enables/disables controls depending on <see cref="lvLicenses"/> selection.
		/// </summary>
		private void UpdateOnSelectedLicenseChanged() {
			// Fills the clients list from the Clients string of every selected license, shows a
			// hint label when nothing is selected, and adds a key column only for multiple
			// selections.
			var selectedLicenses = this.lvLicenses.SelectedItems;
			this.labelNoLicenseSelected.Visible = selectedLicenses.Count == 0;

			this.clientsListView.SuspendLayout();
			try {
				this.clientsListView.Items.Clear();
				// The key column is removed and re-added only for a multi-selection, so it appears
				// last and only when rows from several licenses are mixed.
				this.clientsListView.Columns.Remove(this.columnHeaderClientsLicKey);

				if (selectedLicenses.Count > 1) {
					this.clientsListView.Columns.Add(this.columnHeaderClientsLicKey);
				}

				foreach (ListViewItem item in selectedLicenses) {
					var info = (FormattedLicenseInfo)item.Tag;
					var licenseKey = info.Key;
					// Clients are separated by ';' and empty parts are dropped. Example: "PC1
					// (10:00);PC2" gives the rows ("PC1", "10:00") and ("PC2", "").
					var clients = info.Clients.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					foreach (var client in clients) {
						var indexOfTimestampStart = client.IndexOf(" (");
						string clientName, timestamp;
						if (indexOfTimestampStart > -1) {
							clientName = client.Substring(0, indexOfTimestampStart);
							// Skips the " (" and drops the final character. For "PC1 (10:00)",
							// which has 11 characters and " (" at 3, this takes the substring
							// starting at 5 with length 11-3-3 = 5, giving "10:00".
							timestamp = client.Substring(indexOfTimestampStart + 2, client.Length - indexOfTimestampStart - 3);
						} else {
							clientName = client;
							timestamp = string.Empty;
						}

						// The key is always passed as the third subitem; when the key column is
						// absent it is simply not displayed.
						this.clientsListView.Items.Add(new ListViewItem(new[] { clientName, timestamp, licenseKey }));
					}
				}
			} finally {
                this.clientsListView.ResumeLayout();
            }
		}

		/// <summary>
		/// Enables/disables button add based on <see cref="textBoxKeys"/>.
		/// Requires <see cref="Connected"/> to be invoked first before calling this..
		/// </summary>
		private void UpdateButtonAdd () {
			// Uses the cached connection state, so it is only meaningful after UpdateServerState
			// or UpdateLicenseInfos has run.
			this.UpdateButtonAdd(this.Connected);
		}

		/// <summary>
		/// Enables/disables button add based on <see cref="textBoxKeys"/>.
		/// </summary>
		/// <param name="connected">Pass <see cref="Connected"/> for this parameter.</param>
		private void UpdateButtonAdd (bool connected) {
			var keys = this.textBoxKeys.Text;
			// The placeholder text counts as empty, so it can never enable the button.
			this.buttonAdd.Enabled = connected && !string.IsNullOrEmpty(keys) && keys != Localization.TextBoxKeysInfoText;
		}

		/// <summary>
		/// Fires every 10000 ms as set in InitializeComponent; each tick refreshes the list and,
		/// after a failure, tries to reconnect.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e) {
            UpdateLicenseInfos();
        }

        private void ShowInvalidatedLicenseErrorMessage() {
            MessageBox.Show(this, Localization.InvalidatedLicenseErrorMessage, Localization.InvalidatedLicenseErrorTitle,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private bool ProceedWithInvalidationOfOldLicenses(ICollection<string> oldLicenses) {
            // An empty collection proceeds without any dialog.
            if (oldLicenses.Count == 0)
                return true; // nothing to invalidate --> proceed

            // Each old license goes on its own line between the localized lead and tail texts;
            // only Yes lets the caller continue.
            var text = Localization.PreInvalidationOfOldLicense;

            foreach (var license in oldLicenses) {
                text += license + "\r\n";
            }

            text += Localization.PostInvalidationOfOldLicense;

            return MessageBox.Show(this, text, Localization.InvalidationOfOldLicenseTitle, MessageBoxButtons.YesNo,
                                   MessageBoxIcon.Warning) == DialogResult.Yes;
        }

        /// <summary>
		/// Tries to add entered floating license key to the RanorexLicenseService.
		/// And updates the license info list view after adding.
		/// </summary>
		private void buttonAdd_Click (object sender, System.EventArgs e) {
			// The wait cursor is reset in finally, even if a refresh throws.
			Cursor.Current = Cursors.WaitCursor;
            try {
                var keys = this.textBoxKeys.Text;
                // Keys are split on CRLF or LF, and empty lines are dropped. Example:
                // "A\r\nB\n\nC" yields A, B and C, each handled on its own.
                foreach (var key in keys.Split(new[] {Environment.NewLine, "\n"}, StringSplitOptions.RemoveEmptyEntries)) {
                    try {
                        var oldLicenses = ServerInterface.GetOldLicensesToInvalidate(key);

                        // Declining skips only this key; the remaining keys are still processed.
                        if (!ProceedWithInvalidationOfOldLicenses(oldLicenses))
                            continue;

                        // Adding happens only after the user agreed to invalidate old licenses, so
                        // the add follows the check for this same key.
                        this.ServerInterface.AddAndAuthLicenseKey(key);
                        MessageBox.Show(string.Format(Infralution.Licensing.LicenseResources.AddKeySucceededText,
                                                      LicenseHelper.MaskKey(key)), this.Text, MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                    } catch (Exception ex) {
                        // Connection lost or whatever, so reset the connection and try to reconnect.
                        srv = null;
                        // The failure is shown per key and the loop moves on, so one bad key does
                        // not stop the others.
                        MessageBox.Show(string.Format(Infralution.Licensing.LicenseResources.AddKeyFailedText, TryMaskKey(key),
                                                      ex.Message), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // Clearing the text fires TextChanged; if the box is not focused,
                // UpdateTextBoxKeys restores the placeholder.
                this.UpdateLicenseInfos();
                this.textBoxKeys.Text = "";
            } finally {
                Cursor.Current = Cursors.Default;
            }
        }

        private void buttonLoad_Click(object sender, System.EventArgs e) {
            try {
                var fd = new OpenFileDialog {
                                                Title = Localization.LoadLicensesTitle,
                                                Filter = licenseFileFilter
                                            };
                if (fd.ShowDialog() == DialogResult.OK) {
                    // The whole file is sent as one string to all three service calls.
                    var licenses = File.ReadAllText(fd.FileName);

                    var oldLicenses = ServerInterface.GetOldLicensesToInvalidate(licenses);

                    // Declining leaves the file unloaded; unlike buttonAdd, no list refresh
                    // follows here, so the new license shows on the next tick or refresh.
                    if (!ProceedWithInvalidationOfOldLicenses(oldLicenses))
                        return;

                    if (ServerInterface.IsInvalidatedLicense(licenses)) {
                        ShowInvalidatedLicenseErrorMessage();
                    } else {
                        ServerInterface.AddLicense(licenses);
                    }
                }
            } catch (Exception ex) {
                // Any failure here is only shown; the cached client is kept.
                MessageBox.Show(this, string.Format(Localization.LoadLicensesErrorMessage1A, ex.Message),
                                Localization.LicenseManagerTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

	    private void btnDumpLeasesLog_Click(object sender, EventArgs e)
	    {
		    try {
			    if (this.saveFileDialogDumpLeaseLog.ShowDialog(this) == DialogResult.OK) {
				    string fileName = this.saveFileDialogDumpLeaseLog.FileName;
				    // FilterIndex is 1-based: the first filter of the dialog writes CSV, any other
				    // writes XML.
				    if (this.saveFileDialogDumpLeaseLog.FilterIndex == 1) {
					    //CreateDump as CsvFile
					    ServerInterface.CreateRanorexLeaseCsvDump(fileName, 0);
				    } else {
					    //CreateDump as XmlFile
					    ServerInterface.CreateRanorexLeaseXmlDump(fileName, 0);
				    }
			    }
		    } catch (Exception ex) {
			    MessageBox.Show(this, string.Format(Localization.ServiceLogSaveError1A, ex.Message),
				    Localization.LicenseManagerTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		    }
	    }

	    #region events

		/// <summary>
		/// opens the AboutBox as modal window if the user clicks on our logo.
		/// </summary>
		private void pictureBoxLogo_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e) {
			if (e.Button != MouseButtons.Left)
				return;

            AboutBox.ShowModal(this);
		}

		/// <summary>
		/// Retrieves all currently selected license keys into a formatted string representation separated by <see cref="Environment.NewLine"/>.
		/// </summary>
		/// <param name="licenseKeys">String value of all selected license keys formatted separated by <see cref="Environment.NewLine"/>.</param>
		/// <returns>Array of pairs containing the serial number and license key.</returns>
		private KeyValuePair<int, string>[] GetSelectedLicenses (out string licenseKeys) {
			// Builds the serial/key pairs in selection order, and all keys joined by newlines for
			// use in the confirmation dialog.
			var selectedLicenses = this.lvLicenses.SelectedItems;
			var selectedLicensesCount = selectedLicenses.Count;
			var result = new KeyValuePair<int, string>[selectedLicensesCount];
			if (selectedLicensesCount > 0) {
				var licenseKeyBuilder = new System.Text.StringBuilder();
				for (int i = 0; i < selectedLicensesCount; ++i) {
					var info = (FormattedLicenseInfo)selectedLicenses[i].Tag;
					var keyPair = new KeyValuePair<int, string>(info.SerialNo, info.Key);
					result[i] = keyPair;
					licenseKeyBuilder.AppendLine(keyPair.Value);
				}
				//subtract the linebreak for the last entry
				licenseKeys = licenseKeyBuilder.ToString(0, licenseKeyBuilder.Length - Environment.NewLine.Length);
			} else {
				licenseKeys = string.Empty;
			}

			return result;
		}

		#endregion

	    /// <summary>
	    /// Asks once for all selected licenses, then transfers each one through the service. A
	    /// success is reported and the loop moves on; otherwise the user can choose a manual
	    /// uninstall.
	    /// </summary>
	    private void uninstallLicensesToolStripMenuItem_Click(object sender, System.EventArgs e) {
		    string licenseKeys;
		    var selectedLicenses = this.GetSelectedLicenses(out licenseKeys);
		    if (selectedLicenses.Length > 0) {
			    var machineName = Environment.MachineName;
			    var question = MessageBox.Show(this, string.Format(Localization.ConfirmLicenseUninstallMessage2A, machineName, licenseKeys),
				    Localization.ConfirmLicenseUninstallTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			    if(question == DialogResult.Yes) {
				    using (new CursorContext(Cursors.WaitCursor)) {
					    // After the first WebException this turns false, and later licenses throw
					    // at once without contacting the service, so all of them go to the manual
					    // dialog with the same connection message.
					    var reachable = true;
					    string errorMsg = null;
					    foreach (var licenseToUninstall in selectedLicenses) {
						    try {
						        if (!reachable) {
						            throw new WebException("A former connection attempt failed.");
						        }

						        // errorMsg is filled by the service when the result is not
						        // Success, and is then shown in UninstallLicenseForm below.
						        var result = ServerInterface.TransferLicense(licenseToUninstall.Key, out errorMsg);
								if (result == TransferStatus.Success) {
									MessageBox.Show(this, string.Format(Localization.UninstallSuccessfulMessage1A, licenseToUninstall.Value),
										Localization.UninstallSuccessfulTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
									continue;
								}
						    } catch(WebException) {
						        reachable = false;
						        errorMsg = Localization.TransferConnectionFailed;
						    } catch (Exception ex) {
							    MessageBox.Show(this, string.Format(Localization.UninstallErrorMessage2A, licenseToUninstall.Value, ex.Message),
								    Localization.LicenseManagerTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
							    continue;
						    }
						    
						    // Service is unavailable --> tell the user any issue and let him chose
						    var uninstallDialog = new UninstallLicenseForm(licenseToUninstall.Value, errorMsg);
						    if (uninstallDialog.ShowDialog(this) == DialogResult.Yes) {
							    try {
								    ServerInterface.RemoveLicense(licenseToUninstall.Key);
								    AuthenticatedLicenseInstallForm.StartManualLicenseUninstall(this, licenseToUninstall.Value, licenseToUninstall.Key, machineName);
							    } catch (Exception ex) {
								    MessageBox.Show(this, string.Format(Localization.UninstallErrorMessage2A, licenseToUninstall.Value, ex.Message),
									    Localization.LicenseManagerTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
							    }
						    }
					    }
				    }

				    //update the list right away
				    this.UpdateLicenseInfos();
			    }
		    }
	    }

	    private void refreshToolStripMenuItem_Click(object sender, System.EventArgs e) {
		    this.UpdateLicenseInfos();
	    }

	    private void contextMenuStrip_Opening(object sender, CancelEventArgs e) {
		    // Uninstall and the separator need any selection. Renew needs exactly one selected
		    // license that has an expiration date. Refresh is not touched.
		    var visible = this.lvLicenses.SelectedItems.Count > 0;
		    this.uninstallLicensesToolStripMenuItem.Visible = visible;
		    this.renewLicenseToolStripMenuItem.Visible = this.lvLicenses.SelectedItems.Count == 1 && ((FormattedLicenseInfo) this.lvLicenses.SelectedItems[0].Tag).ExpirationDate.HasValue;
		    this.licenseActionsToolStripSeparator.Visible = visible;
	    }

	    private void buttonClose_Click(object sender, System.EventArgs e) {
		    this.Close();
	    }

	    /// <summary>
		/// Updates the visual of <see cref="textBoxKeys"/> based on focus state and whether it is empty or not.
		/// </summary>
		/// <param name="focused">State of the text boxes' focused property.</param>
		private void UpdateTextBoxKeys(bool focused) {
			//prevent endless loop as we call TextChanged within TextChanged.
			this.textBoxKeys.TextChanged -= this.textBoxKeys_TextChanged;
			// When focus is lost and the box is empty, the placeholder is shown in a dimmed color.
			// On entry, only the exact placeholder text is cleared, so real input is kept.
			if (!focused) {
				//put infotext if the control has no text while loosing focus.
				if (textBoxKeys.Text.Length <= 0) {
					this.textBoxKeys.Text = Localization.TextBoxKeysInfoText;
					this.textBoxKeys.ForeColor = SystemColors.InactiveCaptionText;
				}
			} else {
				//empty infotext while gaining focus.
				if (textBoxKeys.Text == Localization.TextBoxKeysInfoText) {
					this.textBoxKeys.Text = string.Empty;
					this.textBoxKeys.ForeColor = System.Drawing.SystemColors.WindowText;
				}
			}
			// The handler is reattached after the Text changes above, and buttonAdd is then
			// recomputed, so the placeholder never enables it.
			this.textBoxKeys.TextChanged += this.textBoxKeys_TextChanged;
			this.UpdateButtonAdd();
		}

		private void textBoxKeys_Enter(object sender, System.EventArgs e) {
			this.UpdateTextBoxKeys(true);
		}

		private void textBoxKeys_Leave(object sender, System.EventArgs e) {
			this.UpdateTextBoxKeys(false);
		}

		private void textBoxKeys_TextChanged(object sender, System.EventArgs e) {
			// Passing Focused means text cleared by code while the box is unfocused, as
			// buttonAdd_Click does, gets the placeholder back.
			this.UpdateTextBoxKeys(this.textBoxKeys.Focused);
		}

		private void lvLicenses_ColumnClick(object sender, ColumnClickEventArgs e) {
			// Setting the same column again flips the direction before the re-sort.
			this.comparer.Column = e.Column;
			this.lvLicenses.Sort();
		}

		private void lvLicenses_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e) {
			this.UpdateOnSelectedLicenseChanged();
		}
		/// <summary>
		/// Renews the floating license key with the selected serial number.
		/// </summary>
		private void renewLicenseToolStripMenuItem_Click (object sender, EventArgs e) {
		    try {
                // Uses the first selected item; contextMenuStrip_Opening shows this entry only
                // when exactly one license with an expiration date is selected.
                var selectedItemTag = (FormattedLicenseInfo)this.lvLicenses.SelectedItems[0].Tag;
                ServerInterface.RenewLicense(selectedItemTag.SerialNo);
            } catch (Exception ex) {
                MessageBox.Show(this, string.Format(Localization.RenewLicenseErrorMessage, ex.Message), Localization.LicenseManagerTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ButtonaddIPClick(object sender, EventArgs e)
        {
            
            // Acts only when both an IP and a license key are entered; the literal "Select License
            // Key" is refused as a key.
            if(!string.IsNullOrEmpty(textBoxIP.Text) && !string.IsNullOrEmpty(LicenseList.Text))
            {
                if(LicenseList.Text == "Select License Key"){
                MessageBox.Show("Select valid License before adding IPAddress","Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
                }
               var licensekey = LicenseList.Text;
               var ipaddress = textBoxIP.Text;
               IPAddress x;
			
			   // IPAddress.TryParse accepts IPv4 and IPv6 text. An invalid entry is reported, and
			   // both inputs are cleared below either way.
			   if (IPAddress.TryParse(ipaddress, out x))
				   {
					dataGridViewRestrictIPs.AllowUserToAddRows = false;
					// The new row is unchecked and holds key and IP in the grid's column order:
					// IsEnabled, LicenseKeyName, IP.
					dataGridViewRestrictIPs.Rows.Add(false,licensekey,ipaddress);
					// AllowUserToAddRows is turned back on before WriteFile, which relies on the
					// grid having a trailing new row.
					dataGridViewRestrictIPs.AllowUserToAddRows = true;
					dataGridViewRestrictIPs.Refresh();
					WriteFile();
				   } 
				 else
				   {
					MessageBox.Show("IP Address is not valid", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				   }
               LicenseList.Text = "";
               textBoxIP.Text = "";              
            }  
        }

        private void ButtonremoveIPClick(object sender, EventArgs e)
        {
            // Collects the indices of checked rows. If a checked row has no IP, the method returns
            // before anything is changed.
            if(dataGridViewRestrictIPs.Rows.Count > 0)
            {
               	var indexlist = new List<int>();
				int count = 0;
                for (int i = 0; i <= dataGridViewRestrictIPs.RowCount - 1; i++)
                    if (Convert.ToBoolean(dataGridViewRestrictIPs.Rows[i].Cells["IsEnabled"].Value))
                    {
						if (dataGridViewRestrictIPs.Rows[i].Cells["IP"].Value == null)
							return;

                        indexlist.Add(i);
						dataGridViewRestrictIPs.Refresh();
                    }
				// DeleteRow reads the grid's current rows, so it must run before the rows are
				// removed below.
				DeleteRow(dataGridViewRestrictIPs);
				    foreach (int index in indexlist)
					{
						// Each removal shifts later rows up by one. Example: checked rows 1 and 3
						// give RemoveAt(1), then RemoveAt(3-1=2).
						dataGridViewRestrictIPs.Rows.RemoveAt(index - count);
						count++;
                    }	
             
             }
		}

		/// <summary>
		/// Removes the checked rows of the DataGridView from the json file.
		/// </summary>
        private void DeleteRow(DataGridView datagridview)
		{
			// Merges the file's rows with the grid's rows, drops the checked ones and every other
			// row with the same IP, then writes the remaining rows back grouped by key. An empty
			// result deletes the file.
			string filepath = Path.Combine(execDirectory, licensedIPs);
			String jsonFilecontent;
			Data.DataTable dt = new Data.DataTable();
			// ReadFile fills dt only when the file exists. Grid cells are copied by column index,
			// so the table columns must follow the grid's column order.
			ReadFile(dt);

			if (dt != null)
			{

				foreach (DataGridViewRow row in datagridview.Rows)
				{
					Data.DataRow dataRow = dt.NewRow();
					foreach (DataGridViewCell cell in row.Cells)
					{
						dataRow[cell.ColumnIndex] = cell.Value;
					}
					dt.Rows.Add(dataRow);
				}

				// The table columns are created as strings, so checkbox values are stored as
				// "True"/"False" text and the filter compares text.
				Data.DataRow[] rows = dt.Select("IsEnabled = 'True'");
				List<string> deletedIP = new List<string>();
				foreach (var rows1 in rows)
				{
					if((bool)(rows1["IsEnabled"] = true))
					{
						deletedIP.Add((string)rows1["IP"]);
						dt.Rows.Remove(rows1);
					}
				}

				// RemoveDuplicatesRecords returns null for an empty table, in which case the
				// existing table is kept.
				dt = RemoveDuplicatesRecords(dt) ?? dt;

				foreach(var ip in deletedIP)
				{
					for (int i = 0; i < dt.Rows.Count; i++)
					{
						if (dt.Rows[i]["IP"].ToString() == ip)
						{
							dt.Rows.RemoveAt(i);
						}
						
					}
				}
				
				// The remaining rows become LicenseData entries; rows with an empty IP, such as
				// one from the grid's new row, do not start a new entry.
				List<LicenseData> fileData = new List<LicenseData>();

				foreach (Data.DataRow rows1 in dt.Rows)
				{
					
					if(fileData.Count > 0)
					{
					    for (int i = 0; i < fileData.Count; i++)
					    {
					        if(fileData[i].LicenseKeyName == Convert.ToString(rows1["LicenseKeyName"]))
					        {
						        var host1 = new HostStatus();

						        host1.IP = Convert.ToString(rows1["IP"]);
					            host1.IsEnabled = Convert.ToBoolean(rows1["IsEnabled"]);

						        fileData[i].HostsList.Add(host1);
					        }
					        else if(Convert.ToString(rows1["IP"]) != "")
					        {
						        var host1 = new HostStatus();

						        host1.IP = Convert.ToString(rows1["IP"]);
					            host1.IsEnabled = Convert.ToBoolean(rows1["IsEnabled"]);

						        var fdata = new LicenseData();

						        fdata.LicenseKeyName = Convert.ToString(rows1["LicenseKeyName"]);
						        fdata.HostsList.Add(host1);
						        fileData.Add(fdata);
					        }

                        }
					}
				    else
				    {
					    if(Convert.ToString(rows1["IP"]) != "")
					    {
						    var host1 = new HostStatus();

						    host1.IP = Convert.ToString(rows1["IP"]);
					        host1.IsEnabled = Convert.ToBoolean(rows1["IsEnabled"]);

						    var fdata = new LicenseData();

						    fdata.LicenseKeyName = Convert.ToString(rows1["LicenseKeyName"]);
						    fdata.HostsList.Add(host1);
						    fileData.Add(fdata);
					    }
                    }
				}

				// Only the first entry per key name is serialized.
				jsonFilecontent = JsonConvert.SerializeObject(fileData.GroupBy(x=>x.LicenseKeyName)
									 .Select(x => x.First()).ToList(),Formatting.Indented);
				File.WriteAllText(filepath, jsonFilecontent);
                if (File.Exists(filepath))
                {
                    using (var sr = new StreamReader(filepath))
                    {
                        jsonFilecontent = sr.ReadToEnd();
                    }

                    // A written empty list "[]" deletes the file, so ReadFile and WriteFile later
                    // see no file.
                    if (jsonFilecontent == "[]")
                    {
                        File.Delete(filepath);
                    }
                }
            }
		}
		
        private void DgvSelectAllCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Called for each committed cell value change; header clicks, marked by
            // isHeaderCheckBoxClicked, skip the row handling.
            if (!isHeaderCheckBoxClicked)
                RowCheckBoxClick((DataGridViewCheckBoxCell)dataGridViewRestrictIPs[e.ColumnIndex, e.RowIndex]);
        }

        private void DgvSelectAllCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Commits a checkbox edit right away, so CellValueChanged fires on the click instead
            // of when the cell loses focus.
            if (dataGridViewRestrictIPs.CurrentCell is DataGridViewCheckBoxCell)
                dataGridViewRestrictIPs.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }      

        private void RowCheckBoxClick(DataGridViewCheckBoxCell RCheckBox)
        {
            // Marks the IsEnabled column as selected when the two counters are equal and
            // unselected when fewer are checked.
            if (RCheckBox != null)
            {
                if (totalCheckedCheckBoxes < totalCheckBoxes)
                    IsEnabled.Selected = false;
                else if (totalCheckedCheckBoxes == totalCheckBoxes)
                    IsEnabled.Selected = true;
            }
        }

        private void LicenseListSelectedIndexChanged(object sender, EventArgs e)
        {
            // Shows only the stored rows whose key equals the combo text. The file is reread and
            // de-duplicated on each selection change.
            dataGridViewRestrictIPs.Rows.Clear();
            Data.DataTable dt = new Data.DataTable();
            ReadFile(dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                dt = RemoveDuplicatesRecords(dt);
                for(int i = 0; i < dt.Rows.Count; i++)
                {
                    if(dt.Rows[i]["LicenseKeyName"].ToString() == LicenseList.Text)
                    {
                        // ItemArray holds the values in ReadFile's column order, which matches the
                        // grid's columns IsEnabled, LicenseKeyName, IP.
                        dataGridViewRestrictIPs.Rows.Add(dt.Rows[i].ItemArray);
                    }
                }
            }
        }

        /// <summary>
		/// Removes Duplicate entries from the DataTable.
		/// </summary>
		/// <param name="dt">The data.</param>
		private Data.DataTable RemoveDuplicatesRecords(Data.DataTable dt)
		{
			// DataRowComparer compares all column values, so two rows match only when checkbox,
			// key and IP are all equal. The null return avoids CopyToDataTable, which throws on an
			// empty sequence; callers check Count or fall back with ??.
			if (dt != null && dt.Rows.Count>0)
			{
				return dt.AsEnumerable()
							.Distinct(Data.DataRowComparer.Default)
							.CopyToDataTable();
			}
			else
				return null;
		}

        /// <summary>
		/// Writes the Data to the json file.
		/// </summary>
		private void WriteFile()
		{
			// Writes the file's existing rows merged with every grid row, so keys not shown in the
			// grid keep their IPs. Without a file, the table columns are named after the grid
			// columns.
			string filePath = Path.Combine(execDirectory, licensedIPs);
			Data.DataTable dt = new Data.DataTable();
			List<LicenseData> fileData = new List<LicenseData>();

			if (File.Exists(filePath))
			{
				//reads the json file
				ReadFile(dt);
			}
			else
			{
				foreach (DataGridViewColumn column in dataGridViewRestrictIPs.Columns)
				{
					dt.Columns.Add(column.Name);
				}
			}

			//copies all the DataGridView records to create a DataRow.
			foreach (DataGridViewRow row in dataGridViewRestrictIPs.Rows)
			{
				Data.DataRow dtrow = dt.NewRow();
				foreach (DataGridViewCell cell in row.Cells)
				{
					dtrow[cell.ColumnIndex] = cell.Value;
				}
				dt.Rows.Add(dtrow);
			}

			// Drops the row copied from the grid's trailing new row, which ButtonaddIPClick
			// re-enables just before calling this.
			dt.Rows.RemoveAt(dt.Rows.Count - 1);
			fileData = new List<LicenseData>();

			if (dt != null && dt.Rows.Count > 0)
			{
				// Whole-row duplicates from the file and the grid collapse here; the grouping
				// below collapses the rest.
				dt = RemoveDuplicatesRecords(dt);

				foreach (Data.DataRow rows1 in dt.Rows)
				{
					
					if(fileData.Count > 0)
					{
						for (int i = 0; i < fileData.Count; i++)
						{
							if(fileData[i].LicenseKeyName == Convert.ToString(rows1["LicenseKeyName"]))
							{
								var host1 = new HostStatus();

								host1.IP = Convert.ToString(rows1["IP"]);
								host1.IsEnabled = Convert.ToBoolean(rows1["IsEnabled"]);

								fileData[i].HostsList.Add(host1);
							}
							else if(Convert.ToString(rows1["IP"]) != "")
							{
								var host1 = new HostStatus();

								host1.IP = Convert.ToString(rows1["IP"]);
								host1.IsEnabled = Convert.ToBoolean(rows1["IsEnabled"]);

								var fdata = new LicenseData();

								fdata.LicenseKeyName = Convert.ToString(rows1["LicenseKeyName"]);
								fdata.HostsList.Add(host1);
								fileData.Add(fdata);
							}

						}
					}
					else
					{
						if(Convert.ToString(rows1["IP"]) != "")
						{
							var host1 = new HostStatus();

							host1.IP = Convert.ToString(rows1["IP"]);
							host1.IsEnabled = Convert.ToBoolean(rows1["IsEnabled"]);

							var fdata = new LicenseData();

							fdata.LicenseKeyName = Convert.ToString(rows1["LicenseKeyName"]);
							fdata.HostsList.Add(host1);
							fileData.Add(fdata);
						}
					}
				}

				var deleteDuplicates = fileData.GroupBy(x=>x.LicenseKeyName)
									 .Select(x => x.First()).ToList();
				foreach(var delete in deleteDuplicates)
				{
					delete.HostsList = delete.HostsList.GroupBy(x=>x.IP).Select(x => x.First()).ToList();
				}
				var jsonFilecontent = JsonConvert.SerializeObject(deleteDuplicates,Formatting.Indented);
				File.WriteAllText(filePath, jsonFilecontent);
			}
		}

		/// <summary>
		/// Reads from the json file.
		/// </summary>
		/// <param name="dataTable">Data Table.</param>
		private Data.DataTable ReadFile(Data.DataTable dataTable)
		{
			// Fills the given table and returns that same instance; when no file exists it is
			// returned unchanged, without columns.
			string filePath = Path.Combine(execDirectory, licensedIPs);
			string jsonFilecontent = "";
			if (File.Exists(filePath))
			{
				using (var sr = new StreamReader(filePath))
				{
					jsonFilecontent = sr.ReadToEnd();
				}
				var deserializeObject = JsonConvert.DeserializeObject<List<LicenseData>>(jsonFilecontent);
				// Missing columns are added by name in grid order, so the Rows.Add below, which
				// passes IsEnabled, key and IP, lines up with the grid's columns.
				foreach (DataGridViewColumn column in dataGridViewRestrictIPs.Columns)
				{
					if (!dataTable.Columns.Contains(column.Name))
					{
						dataTable.Columns.Add(column.Name);

					}
				}

				// Each host becomes one row, so a key with three IPs yields three rows with the
				// same key.
				for (int i = 0; i < deserializeObject.Count; i++)
				{
					for (int j = 0; j < deserializeObject[i].HostsList.Count; j++)
					{
						dataTable.Rows.Add(deserializeObject[i].HostsList[j].IsEnabled,
							deserializeObject[i].LicenseKeyName, deserializeObject[i].HostsList[j].IP);
					}
					
				}
			}

			return dataTable;
		}

        private void DataGridViewRestrictIPsCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Any click on cell content turns off the grid's new row until ButtonaddIPClick turns
            // it on again.
            dataGridViewRestrictIPs.AllowUserToAddRows = false;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView lvLicenses;
        private System.Windows.Forms.RichTextBox textBoxKeys;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Timer updateTimer;
        private System.Windows.Forms.Label labelLicenseManager;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem uninstallLicensesToolStripMenuItem;
        private System.Windows.Forms.Label labelNotConnected;
        private System.Windows.Forms.Button buttonLoad;
        private System.Windows.Forms.ToolStripSeparator licenseActionsToolStripSeparator;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.Button btnDumpLeasesLog;
        private System.Windows.Forms.SaveFileDialog saveFileDialogDumpLeaseLog;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage installTabPage;
        private System.Windows.Forms.TabPage clientsTabPage;
        private System.Windows.Forms.ListView clientsListView;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.Label labelNoLicenseSelected;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.ColumnHeader columnHeaderClientsLicKey;
        private System.Windows.Forms.ToolStripMenuItem transferLicensesToolStripMenuItem;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.ToolStripMenuItem renewLicenseToolStripMenuItem;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.Button buttonremoveIP;
        private System.Windows.Forms.Button buttonaddIP;
        /// <summary>
        /// Filled with keys by UpdateLicenseInfos; its text selects which license's IPs the grid
        /// shows and which key new IPs are stored under.
        /// </summary>
        private System.Windows.Forms.ComboBox LicenseList;
        private System.Windows.Forms.DataGridView dataGridViewRestrictIPs;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxIP;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// The names of these three grid columns become the DataTable column names that DeleteRow,
        /// WriteFile and LicenseListSelectedIndexChanged look values up by.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsEnabled;
        private System.Windows.Forms.DataGridViewTextBoxColumn LicenseKeyName;
        private System.Windows.Forms.DataGridViewTextBoxColumn IP;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            // components owns the timer and the context menu, which were created with it, so
            // disposing it stops the refresh timer too.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and applies layout and text from the form's resources. The refresh
        /// timer is enabled with a 10000 ms interval, and the IP grid columns are added in the
        /// order IsEnabled, LicenseKeyName, IP, which the DataTable code relies on.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.lvLicenses = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.uninstallLicensesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renewLicenseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.licenseActionsToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.transferLicensesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textBoxKeys = new System.Windows.Forms.RichTextBox();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.updateTimer = new System.Windows.Forms.Timer(this.components);
            this.labelLicenseManager = new System.Windows.Forms.Label();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.labelNotConnected = new System.Windows.Forms.Label();
            this.buttonLoad = new System.Windows.Forms.Button();
            this.btnDumpLeasesLog = new System.Windows.Forms.Button();
            this.saveFileDialogDumpLeaseLog = new System.Windows.Forms.SaveFileDialog();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.installTabPage = new System.Windows.Forms.TabPage();
            this.clientsTabPage = new System.Windows.Forms.TabPage();
            this.labelNoLicenseSelected = new System.Windows.Forms.Label();
            this.clientsListView = new System.Windows.Forms.ListView();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderClientsLicKey = new System.Windows.Forms.ColumnHeader();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.label2 = new System.Windows.Forms.Label();
            this.dataGridViewRestrictIPs = new System.Windows.Forms.DataGridView();
            this.IsEnabled = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.LicenseKeyName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxIP = new System.Windows.Forms.TextBox();
            this.LicenseList = new System.Windows.Forms.ComboBox();
            this.buttonremoveIP = new System.Windows.Forms.Button();
            this.buttonaddIP = new System.Windows.Forms.Button();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.tabControl.SuspendLayout();
            this.installTabPage.SuspendLayout();
            this.clientsTabPage.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRestrictIPs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvLicenses
            // 
            this.lvLicenses.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvLicenses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.columnHeader1,
                this.columnHeader2,
                this.columnHeader3,
                this.columnHeader4,
                this.columnHeader5,
                this.columnHeader8});
            this.lvLicenses.ContextMenuStrip = this.contextMenuStrip;
            resources.ApplyResources(this.lvLicenses, "lvLicenses");
            this.lvLicenses.FullRowSelect = true;
            this.lvLicenses.HideSelection = false;
            this.lvLicenses.Name = "lvLicenses";
            this.lvLicenses.ShowItemToolTips = true;
            this.lvLicenses.UseCompatibleStateImageBehavior = false;
            this.lvLicenses.View = System.Windows.Forms.View.Details;
            this.lvLicenses.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvLicenses_ColumnClick);
            this.lvLicenses.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvLicenses_ItemSelectionChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // columnHeader8
            // 
            resources.ApplyResources(this.columnHeader8, "columnHeader8");
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.uninstallLicensesToolStripMenuItem,
                this.renewLicenseToolStripMenuItem,
                this.licenseActionsToolStripSeparator,
                this.refreshToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // uninstallLicensesToolStripMenuItem
            // 
            this.uninstallLicensesToolStripMenuItem.Name = "uninstallLicensesToolStripMenuItem";
            resources.ApplyResources(this.uninstallLicensesToolStripMenuItem, "uninstallLicensesToolStripMenuItem");
            this.uninstallLicensesToolStripMenuItem.Click += new System.EventHandler(this.uninstallLicensesToolStripMenuItem_Click);
            // 
            // renewLicenseToolStripMenuItem
            // 
            this.renewLicenseToolStripMenuItem.Name = "renewLicenseToolStripMenuItem";
            resources.ApplyResources(this.renewLicenseToolStripMenuItem, "renewLicenseToolStripMenuItem");
            this.renewLicenseToolStripMenuItem.Click += new System.EventHandler(this.renewLicenseToolStripMenuItem_Click);
            // 
            // licenseActionsToolStripSeparator
            // 
            this.licenseActionsToolStripSeparator.Name = "licenseActionsToolStripSeparator";
            resources.ApplyResources(this.licenseActionsToolStripSeparator, "licenseActionsToolStripSeparator");
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // transferLicensesToolStripMenuItem
            // 
            this.transferLicensesToolStripMenuItem.Name = "transferLicensesToolStripMenuItem";
            resources.ApplyResources(this.transferLicensesToolStripMenuItem, "transferLicensesToolStripMenuItem");
            // 
            // textBoxKeys
            // 
            this.textBoxKeys.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxKeys, "textBoxKeys");
            this.textBoxKeys.Name = "textBoxKeys";
            this.textBoxKeys.TextChanged += new System.EventHandler(this.textBoxKeys_TextChanged);
            this.textBoxKeys.Enter += new System.EventHandler(this.textBoxKeys_Enter);
            this.textBoxKeys.Leave += new System.EventHandler(this.textBoxKeys_Leave);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // updateTimer
            // 
            this.updateTimer.Enabled = true;
            this.updateTimer.Interval = 10000;
            this.updateTimer.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // labelLicenseManager
            // 
            resources.ApplyResources(this.labelLicenseManager, "labelLicenseManager");
            this.labelLicenseManager.BackColor = System.Drawing.Color.Transparent;
            this.labelLicenseManager.ForeColor = System.Drawing.Color.White;
            this.labelLicenseManager.Name = "labelLicenseManager";
            // 
            // pictureBoxLogo
            // 
            resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
            this.pictureBoxLogo.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLogo.BackgroundImage = global::Ranorex.LicenseManager.Properties.Resources.Logo80x24_DT;
            this.pictureBoxLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.TabStop = false;
            this.pictureBoxLogo.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBoxLogo_MouseClick);
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // labelNotConnected
            // 
            resources.ApplyResources(this.labelNotConnected, "labelNotConnected");
            this.labelNotConnected.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.labelNotConnected.Name = "labelNotConnected";
            // 
            // buttonLoad
            // 
            resources.ApplyResources(this.buttonLoad, "buttonLoad");
            this.buttonLoad.Name = "buttonLoad";
            this.buttonLoad.UseVisualStyleBackColor = true;
            this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
            // 
            // btnDumpLeasesLog
            // 
            resources.ApplyResources(this.btnDumpLeasesLog, "btnDumpLeasesLog");
            this.btnDumpLeasesLog.Name = "btnDumpLeasesLog";
            this.btnDumpLeasesLog.UseVisualStyleBackColor = true;
            this.btnDumpLeasesLog.Click += new System.EventHandler(this.btnDumpLeasesLog_Click);
            // 
            // saveFileDialogDumpLeaseLog
            // 
            resources.ApplyResources(this.saveFileDialogDumpLeaseLog, "saveFileDialogDumpLeaseLog");
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.installTabPage);
            this.tabControl.Controls.Add(this.clientsTabPage);
            this.tabControl.Controls.Add(this.tabPage1);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // installTabPage
            // 
            this.installTabPage.Controls.Add(this.textBoxKeys);
            resources.ApplyResources(this.installTabPage, "installTabPage");
            this.installTabPage.Name = "installTabPage";
            this.installTabPage.UseVisualStyleBackColor = true;
            // 
            // clientsTabPage
            // 
            this.clientsTabPage.Controls.Add(this.labelNoLicenseSelected);
            this.clientsTabPage.Controls.Add(this.clientsListView);
            resources.ApplyResources(this.clientsTabPage, "clientsTabPage");
            this.clientsTabPage.Name = "clientsTabPage";
            this.clientsTabPage.UseVisualStyleBackColor = true;
            // 
            // labelNoLicenseSelected
            // 
            resources.ApplyResources(this.labelNoLicenseSelected, "labelNoLicenseSelected");
            this.labelNoLicenseSelected.Name = "labelNoLicenseSelected";
            // 
            // clientsListView
            // 
            this.clientsListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.clientsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.columnHeader6,
                this.columnHeader7,
                this.columnHeaderClientsLicKey});
            resources.ApplyResources(this.clientsListView, "clientsListView");
            this.clientsListView.FullRowSelect = true;
            this.clientsListView.HideSelection = false;
            this.clientsListView.MultiSelect = false;
            this.clientsListView.Name = "clientsListView";
            this.clientsListView.ShowItemToolTips = true;
            this.clientsListView.UseCompatibleStateImageBehavior = false;
            this.clientsListView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader6
            // 
            resources.ApplyResources(this.columnHeader6, "columnHeader6");
            // 
            // columnHeader7
            // 
            resources.ApplyResources(this.columnHeader7, "columnHeader7");
            // 
            // columnHeaderClientsLicKey
            // 
            resources.ApplyResources(this.columnHeaderClientsLicKey, "columnHeaderClientsLicKey");
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.dataGridViewRestrictIPs);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.textBoxIP);
            this.tabPage1.Controls.Add(this.LicenseList);
            this.tabPage1.Controls.Add(this.buttonremoveIP);
            this.tabPage1.Controls.Add(this.buttonaddIP);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // dataGridViewRestrictIPs
            // 
            this.dataGridViewRestrictIPs.AllowUserToAddRows = false;
            resources.ApplyResources(this.dataGridViewRestrictIPs, "dataGridViewRestrictIPs");
            this.dataGridViewRestrictIPs.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dataGridViewRestrictIPs.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridViewRestrictIPs.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridViewRestrictIPs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewRestrictIPs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                this.IsEnabled,
                this.LicenseKeyName,
                this.IP});
            this.dataGridViewRestrictIPs.Name = "dataGridViewRestrictIPs";
            this.dataGridViewRestrictIPs.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewRestrictIPsCellContentClick);
            // 
            // IsEnabled
            // 
            resources.ApplyResources(this.IsEnabled, "IsEnabled");
            this.IsEnabled.Name = "IsEnabled";
            // 
            // LicenseKeyName
            // 
            this.LicenseKeyName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.LicenseKeyName, "LicenseKeyName");
            this.LicenseKeyName.Name = "LicenseKeyName";
            // 
            // IP
            // 
            this.IP.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.IP, "IP");
            this.IP.Name = "IP";
            this.IP.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // textBoxIP
            // 
            resources.ApplyResources(this.textBoxIP, "textBoxIP");
            this.textBoxIP.Name = "textBoxIP";
            // 
            // LicenseList
            // 
            resources.ApplyResources(this.LicenseList, "LicenseList");
            this.LicenseList.FormattingEnabled = true;
            this.LicenseList.Name = "LicenseList";
            this.LicenseList.SelectedIndexChanged += new System.EventHandler(this.LicenseListSelectedIndexChanged);
            // 
            // buttonremoveIP
            // 
            resources.ApplyResources(this.buttonremoveIP, "buttonremoveIP");
            this.buttonremoveIP.Name = "buttonremoveIP";
            this.buttonremoveIP.UseVisualStyleBackColor = true;
            this.buttonremoveIP.Click += new System.EventHandler(this.ButtonremoveIPClick);
            // 
            // buttonaddIP
            // 
            resources.ApplyResources(this.buttonaddIP, "buttonaddIP");
            this.buttonaddIP.Name = "buttonaddIP";
            this.buttonaddIP.UseVisualStyleBackColor = true;
            this.buttonaddIP.Click += new System.EventHandler(this.ButtonaddIPClick);
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.lvLicenses);
            this.splitContainer.Panel2.Controls.Add(this.tabControl);
            this.splitContainer.Panel2.Controls.Add(this.buttonClose);
            this.splitContainer.Panel2.Controls.Add(this.btnDumpLeasesLog);
            this.splitContainer.Panel2.Controls.Add(this.buttonLoad);
            this.splitContainer.Panel2.Controls.Add(this.buttonAdd);
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::Ranorex.LicenseManager.Properties.Resources.Background_Top;
            this.Controls.Add(this.labelNotConnected);
            this.Controls.Add(this.pictureBoxLogo);
            this.Controls.Add(this.labelLicenseManager);
            this.Controls.Add(this.splitContainer);
            this.DoubleBuffered = true;
            this.Name = "MainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.installTabPage.ResumeLayout(false);
            this.clientsTabPage.ResumeLayout(false);
            this.clientsTabPage.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRestrictIPs)).EndInit();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
	}
}
