using System;
using System.Windows.Forms;

namespace Ranorex.Controls.Presenter
{
	/// <summary>
	/// Loads the pages of a wizard and closes it.
	/// </summary>
	internal interface IController<TPage, TPageDefinition>
	{
		void LoadPage(TPage page, Action fallback = null);

		void Close(DialogResult result);
	}
}
