using System.CodeDom;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Internal.Templates;
using ICSharpCode.Core;

namespace Ranorex.Sharpdevelop
{
	/// <summary>
	/// An item in the ListView that represents a template.
	/// </summary>
	internal class TemplateItem : ListViewItem
	{
		readonly FileTemplate template;

		public TemplateItem(FileTemplate template) : base(StringParser.Parse(template.Name))
		{
			this.template = template;
			this.ImageIndex = 0; //default image;
		}

		public FileTemplate Template {
			get { return template; }
		}
	}
}
