/*
 * Draws a red border for a fixed time around the live element behind a repository item or folder.
 * OnSetHighlightOnNodeElement first moves itself onto the owner's GUI thread. It then takes one of
 * three routes: it reuses the entry's cached LiveElement, runs a modal find dialog, or starts a
 * background GuiWorker search. The worker shares state through fields. The path and entry are set
 * before Run, DoWork stores the found element, and Completed highlights it and caches it back into
 * the entry. Exceptions, failed searches and entries of other types all end in Hide.
 */
using System;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Path;
using Ranorex.Core.Repository;

namespace Ranorex.Controls
{
	internal class RepositoryHighlightHelper
	{
		/// <summary>
		/// Duration passed to every highlighter.Show call in this class.
		/// </summary>
		private const int HighlightVisibleTime = 3000;

        private readonly Control owner;
        private readonly GuiWorker hlWorker;
        /// <summary>
        /// Inputs of the background search; written on the GUI thread just before hlWorker.Run and
        /// read later by DoWork and Completed.
        /// </summary>
        private RxPath hlWorkerSearchPath;
        private RepositoryEntry hlWorkerRepoEntry;
        /// <summary>
        /// Output of DoWork, read by Completed; null means nothing to highlight.
        /// </summary>
        private Element hlWorkerResultElement;
        private readonly Highlighter highlighter = new Highlighter();

        internal RepositoryHighlightHelper(Control owner)
        {
            this.owner = owner;
            highlighter.SetBorderColor(System.Drawing.Color.Red);

            // The worker is bound to the owner control, and Completed is what turns the DoWork
            // result into a visible highlight.
            this.hlWorker = new GuiWorker(owner);
            this.hlWorker.DoWork += new EventHandler(hlWorker_DoWork);
            this.hlWorker.Completed += hlWorker_Completed;
        }

        internal void HideHighlighter()
        {
            highlighter.Hide();
        }

        internal void OnSetHighlightOnNodeElement(RepositoryEntry entry, bool withSearchDialog)
        {
            // This ensures that this method is called always in the main GUI thread
            if (this.owner.InvokeRequired)
            {
                // Re-enters this method through Invoke with the same arguments, then returns so
                // the body runs only once, on the owner's thread.
                this.owner.Invoke(new SetHighlightOnNodeElementHandler(OnSetHighlightOnNodeElement), entry, withSearchDialog);
                return;
            }

            // Only items and folders carry a path to search; any other entry just clears the
            // highlight.
            if (entry is RepositoryItem || entry is RepositoryFolder)
            {
                try
                {
                    var elem = entry.LiveElement;
                    // Highlight existing elements without showing the search dialog
                    if (!withSearchDialog && elem != null && elem.Valid && elem.Visible && !PathUtil.HasVariables(entry.AbsolutePath))
                    {
                        highlighter.UpdateFromElement(elem);
                        highlighter.Show(HighlightVisibleTime);
                    }
                    else
                    {
                        // Items are located by AbsolutePath, folders by EffectiveBasePath.
                        RxPath path = entry is RepositoryItem ?
                            ((RepositoryItem)entry).AbsolutePath : ((RepositoryFolder)entry).EffectiveBasePath;

                        if (withSearchDialog)
                        {
							var findDialog = new AsynchFindPathDialog(ElementEngine.Instance.RootElement, path, null, entry.Owner.VariableStore, false, true, true);
							var result = findDialog.ShowDialog(owner);

                            // Repaints the owner after the modal dialog closes, before any border
                            // is drawn over it.
                            owner.Refresh();

							if (result == DialogResult.OK)
							{
								var foundItems = findDialog.ElementsFound;
							    if (foundItems.Count > 0)
							    {
							        // Only the first match is highlighted and cached, even when
							        // the search found several elements.
							        var found = foundItems[0];
                                    found.EnsureVisible();
                                    // Lets pending window messages run after EnsureVisible so the
                                    // Valid and Visible check below sees the result of scrolling.
                                    Application.DoEvents();
                                    // check if element is still valid and visible
                                    if (found.Valid && found.Visible)
                                    {
                                        highlighter.UpdateFromElement(found);
                                        entry.LiveElement = found;
                                        highlighter.Show(HighlightVisibleTime);
                                    }
                                    else
                                    {
                                        MessageBox.Show(owner, "The item exists but could not be highlighted because it could not be made visible.", "Highlight item", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
							    }
							    else
							    {
							        highlighter.Hide();
							    }
							}
							else if (result == DialogResult.Abort)
							{
						        // An aborted search shows a message only if it failed with
						        // ElementNotFoundException and found nothing; other aborts end
						        // silently.
						        if (findDialog.AsynchException is ElementNotFoundException && findDialog.ElementsFound.Count == 0)
									MessageBox.Show(owner, "The item could not be highlighted because no element was found for this repository item.", "Highlight item", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							}
							//else => Cancel => Don't highlight
                        }
                        else
                        {
                            // The fields must be set before Run because DoWork reads them; the old
                            // border is hidden so it doesn't linger while the search runs.
                            hlWorkerSearchPath = path;
                            hlWorkerRepoEntry = entry;
                            highlighter.Hide();
                            hlWorker.Run(true);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure during lookup or display leaves no border shown.
                    highlighter.Hide();
                }
            }
            else
            {
                highlighter.Hide();
            }
        }

        private void hlWorker_Completed(object sender, EventArgs e)
        {
            // A non-null result is both highlighted and stored as the entry's LiveElement, so a
            // later call can take the fast path without searching.
            if (hlWorkerResultElement != null)
            {
                highlighter.UpdateFromElement(hlWorkerResultElement);
                hlWorkerRepoEntry.LiveElement = hlWorkerResultElement;
                highlighter.Show(HighlightVisibleTime);
            }
            else
            {
                highlighter.Hide();
            }
        }

        private void hlWorker_DoWork(object sender, EventArgs e)
        {
            // Cleared first so an element from an earlier run isn't reported if FindSingle doesn't
            // return.
            this.hlWorkerResultElement = null;
            this.hlWorkerResultElement = Host.Current.FindSingle(hlWorkerSearchPath);
        }

		private delegate void SetHighlightOnNodeElementHandler(RepositoryEntry entry, bool withSearchDialog);
	}
}
