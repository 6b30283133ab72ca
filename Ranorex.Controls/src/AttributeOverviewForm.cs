/*
 * Fills a details list view with one row per attribute. Capabilities come from the element engine,
 * sorted by display name, with the given dynamic capability placed first when it is not null. Each
 * capability's attributes are sorted by name.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Core;

namespace Ranorex.Controls
{
	using Form = System.Windows.Forms.Form;

	/// <summary>
	/// Lists the attributes of every capability (the dynamic capability of the edited element first) with the
	/// weight each resolves to, beside the weight rule editor.
	/// </summary>
	public class AttributeOverviewForm : Form
	{
		private readonly ListView listView;

		public AttributeOverviewForm(Capability dynamicCapability)
		{
			Text = "Attribute Overview";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Size = new System.Drawing.Size(560, 480);

			listView = new ListView
			{
				Dock = DockStyle.Fill,
				View = View.Details,
				FullRowSelect = true,
				GridLines = true,
			};
			listView.Columns.Add("Capability", 140);
			listView.Columns.Add("Attribute", 160);
			listView.Columns.Add("Weight", 60);
			listView.Columns.Add("Description", 180);
			Controls.Add(listView);

			var capabilities = ElementEngine.Instance.Capabilities.Values.OrderBy(c => c.DisplayName).ToList();
			if (dynamicCapability != null)
				capabilities.Insert(0, dynamicCapability);

			// BeginUpdate and EndUpdate keep the list from redrawing after each row is added.
			listView.BeginUpdate();
			foreach (var capability in capabilities)
			{
				foreach (var attribute in capability.Attributes.Values.OrderBy(a => a.Name))
				{
					// The weight is resolved with a null argument, and a null description shows as
					// an empty cell.
					listView.Items.Add(new ListViewItem(new[]
					{
						capability.DisplayName,
						attribute.Name,
						attribute.ResolveWeight(null).ToString(),
						attribute.Description ?? string.Empty
					}));
				}
			}
			listView.EndUpdate();
		}
	}
}
