/*
 * Drives page navigation for a hosted dialog. It looks up each page's definition in the presenter,
 * creates the page control, and initializes it with the shared model, dialog state, navigation
 * control and style. It then passes the control to the host for display. The controller passes
 * itself to each page's Init so that page callbacks can load further pages or close the host.
 */
using System;
using System.Windows.Forms;
using Ranorex.Controls.Components;
using Ranorex.Controls.Models;

namespace Ranorex.Controls.Presenter
{
	internal sealed class Controller : IController<PresenterBase.Page, PresenterBase.PageDefinition>
	{
		private readonly ILayoutStyle style;
		private readonly IControlHost host;
		private readonly INavigationControl nav;
		private readonly INewRecordingModel model;
		private readonly PresenterBase presenter;
		private readonly DialogState state;

		public Controller(INewRecordingModel model, 
			PresenterBase presenter, 
			IControlHost host, 
			DialogState state,
			INavigationControl nav,
			ILayoutStyle style)
		{
			this.model = model;
			this.presenter = presenter;
			this.host = host;
			this.nav = nav;
			this.style = style;
			this.state = state;
		}

		public void LoadDefaultPage()
		{
			LoadPage(presenter.GetDefaultPage());
		}

		public void LoadPage(PresenterBase.Page page, Action fallback = null)
		{
			// Throws KeyNotFoundException when the presenter has not registered the page.
			var def = presenter.Pages[page];
			LoadPage(def, fallback);
		}

		public void Close(DialogResult result)
		{
			host.CloseHost(result);
		}

		private void LoadPage(PresenterBase.PageDefinition def, Action fallback = null)
		{
			// A page is skipped only when its guard returns false and a fallback is supplied.
			// Without a fallback, a failed guard still loads the page.
			if (def.Guard != null && !def.Guard() && fallback != null)
			{
				fallback();
				return;
			}
			var page = def.Create();
			def.Init(page, this, model, state, nav, style);
			host.Host(def.Title, page, style);
		}
	}
}
