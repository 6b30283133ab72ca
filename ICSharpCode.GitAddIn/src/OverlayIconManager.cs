/*
 * Sets the overlay icon of project browser nodes from their Git state. Callers queue nodes, and a
 * single background worker is started when none is running. The worker drains the queue, resolves
 * each node to a path, skips paths outside a working copy, asks GitSourceControl for the state and
 * assigns a cached coloured dot on the main thread. When the queue is empty, the worker clears the
 * running flag and exits, so the next Enqueue starts a new worker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.SourceControl;

namespace ICSharpCode.GitAddIn
{
	/// <summary>
	/// Sets the overlay of project browser nodes to their Git state, one node after the other on a
	/// background thread (the node is updated on the main thread).
	/// </summary>
	public static class OverlayIconManager
	{
		/// <summary>
		/// The lock on this queue also guards threadRunning.
		/// </summary>
		static readonly Queue<AbstractProjectBrowserTreeNode> queue = new Queue<AbstractProjectBrowserTreeNode>();
		/// <summary>
		/// One bitmap per state, built on first use and shared by all nodes.
		/// </summary>
		static readonly Dictionary<StatusKind, Image> overlays = new Dictionary<StatusKind, Image>();
		static bool threadRunning;
		
		public static void Enqueue(AbstractProjectBrowserTreeNode node)
		{
			if (node == null)
				return;
			lock (queue) {
				queue.Enqueue(node);
				// The flag is tested and set under the same lock that Run uses to clear it, so a
				// queued node never waits with no worker and no second worker starts.
				if (!threadRunning) {
					threadRunning = true;
					new Thread(Run) { IsBackground = true, Name = "Git overlay icons" }.Start();
				}
			}
		}
		
		/// <summary>
		/// A node is queued before its children, depth first; a child that is not a project browser
		/// node becomes null and is skipped.
		/// </summary>
		public static void EnqueueRecursive(AbstractProjectBrowserTreeNode node)
		{
			if (node == null)
				return;
			Enqueue(node);
			foreach (TreeNode child in node.Nodes)
				EnqueueRecursive(child as AbstractProjectBrowserTreeNode);
		}
		
		static void Run()
		{
			while (true) {
				AbstractProjectBrowserTreeNode node;
				lock (queue) {
					if (queue.Count == 0) {
						threadRunning = false;
						return;
					}
					node = queue.Dequeue();
				}
				try {
					string fileName = GetFileName(node);
					// Nodes of other kinds give a null path; continue inside the try still moves
					// on to the next node.
					if (fileName == null || !Git.IsInWorkingCopy(fileName))
						continue;
					Image overlay = GetOverlay(GitSourceControl.Instance.GetStatus(fileName));
					// node is declared inside the loop, so each queued call captures its own node.
					WorkbenchSingleton.SafeThreadAsyncCall(() => node.Overlay = overlay);
				} catch (Exception ex) {
					LoggingService.Warn("Git overlay icon not set", ex);
				}
			}
		}
		
		static string GetFileName(AbstractProjectBrowserTreeNode node)
		{
			if (node is SolutionNode)
				return ((SolutionNode)node).Solution.FileName;
			if (node is FileNode)
				return ((FileNode)node).FileName;
			if (node is SolutionItemNode)
				return ((SolutionItemNode)node).FileName;
			// A folder path is reported as Modified by GitSourceControl when any changed file lies
			// below it.
			if (node is DirectoryNode)
				return ((DirectoryNode)node).Directory;
			return null;
		}
		
		/// <summary>
		/// A small coloured mark per state; none for files without changes.
		/// </summary>
		static Image GetOverlay(StatusKind status)
		{
			Color color;
			switch (status) {
				case StatusKind.Added:
					color = Color.SeaGreen;
					break;
				case StatusKind.Modified:
				case StatusKind.Deleted:
					color = Color.OrangeRed;
					break;
				case StatusKind.Conflict:
					color = Color.DarkRed;
					break;
				case StatusKind.NotVersioned:
					color = Color.Gray;
					break;
				// Normal, Unknown and any other state give null, which clears an earlier overlay.
				default:
					return null;
			}
			lock (overlays) {
				Image image;
				if (!overlays.TryGetValue(status, out image)) {
					// The 7x7 ellipse fits inside the 8x8 bitmap without clipping its right and
					// bottom edges.
					var bitmap = new Bitmap(8, 8);
					using (var g = Graphics.FromImage(bitmap))
					using (var brush = new SolidBrush(color))
						g.FillEllipse(brush, 0, 0, 7, 7);
					overlays[status] = image = bitmap;
				}
				return image;
			}
		}
	}
}
