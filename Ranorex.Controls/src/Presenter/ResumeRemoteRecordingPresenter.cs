/*
 * Presenter with a single page that asks about switching the recording host. Cancelling closes
 * with Cancel, while switching records Web as the technology and closes with OK. Only
 * RemoteRecoding is registered, so loading any other Page through the controller would fail the
 * dictionary lookup.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Ranorex.Controls.Models;
using Ranorex.Controls.Properties;
using Ranorex.Controls.Views.NewRecording.Pages;

// ReSharper disable ConvertClosureToMethodGroup
// ReSharper disable ArrangeMethodOrOperatorBody
namespace Ranorex.Controls.Presenter
{
	/// <summary>
	///     The presenter, which loads views with data from the models
	/// </summary>
	internal sealed class ResumeRemoteRecordingPresenter : PresenterBase
	{
		private readonly PageDefinition remoteRecordingPage = new PageDefinition
		{
			Title = Resources.ResumeRecordingSwitchHost,
			Init = (view, controller, model, state, nav, style) =>
			{
				nav.HideNavigation = true;
				var control = (RemoteEndpointWarning)view;
				control.OnCancel = () => controller.Close(DialogResult.Cancel);
				control.OnHostSwitched = () =>
				{
					// Records Web here, whereas the same page in NewRecordingPresenter records
					// Global.
					state.ChoosenTechnology = Models.Technology.Web;
					controller.Close(DialogResult.OK);
				};
			},
			Create = () => new RemoteEndpointWarning()
		};

		public ResumeRemoteRecordingPresenter()
		{
			Pages = new Dictionary<Page, PageDefinition>
			{
				{Page.RemoteRecoding, remoteRecordingPage}
			};
		}

		public override Page GetDefaultPage() => Page.RemoteRecoding;
	}
}
