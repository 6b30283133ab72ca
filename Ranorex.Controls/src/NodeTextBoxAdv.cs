using System;
using System.Drawing;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

namespace Ranorex.Controls
{
	/// <summary>
	/// Node text box which supports all controls like the normal Aga node text box but also
	/// makes the edit text box invisible in edit mode.
	/// </summary>
	public class NodeTextBoxAdv : NodeTextBox
	{
		/// <summary>
		/// Fires when the node control gets double clicked.
		/// This is needed to handle this event outside of this control.
		/// </summary>
		public event EventHandler<TreeNodeAdvMouseEventArgs> MouseDoubleClicking;
		
		/// <summary>
		/// Handles a double mouse click on the specific element.
		/// </summary>
		/// <param name="args">event arguments of the double-click</param>
		public override void MouseDoubleClick(TreeNodeAdvMouseEventArgs args)
		{
			// Raised before the base handling, so subscribers act first.
			if (MouseDoubleClicking != null)
			{
				MouseDoubleClicking(this, args);
			}
			base.MouseDoubleClick(args);
		}
		
		/// <summary>
		/// Draws the editable text of the node.
		/// Empties the text so the normal text drawing does not apply.
		/// </summary>
		/// <param name="args">DrawEventArgs which hold one to be drawn node</param>
		protected override void OnDrawText(DrawEventArgs args)
		{
			var node = args.Node;
			
			// While a node is being edited, its static text is blanked and its area is painted in
			// the tree's background colour, so nothing shows behind the edit box.
			if (node != null && node.IsInEditMode)
			{
				// The brush is static and created once, so every instance keeps the BackColor of
				// the first tree drawn in edit mode.
				if (solidBrush == null && node.Tree != null)
				{
					solidBrush = new SolidBrush(node.Tree.BackColor);
				}

				if (solidBrush != null)
				{
					args.BackgroundBrush = solidBrush;
				}
				args.Text = string.Empty;
			}

			base.OnDrawText(args);
		}
		
		/// <summary>
		/// BackColor of the tree control to also crop the background of the text box when in edit mode.
		/// </summary>
		private static SolidBrush solidBrush;
	}
}
