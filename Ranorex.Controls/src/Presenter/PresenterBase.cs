/*
 * Base for presenters. Each presenter exposes a map from Page values to page definitions and names
 * the page to open first. A PageDefinition gives a page's title, a factory for its control, an
 * Init callback that wires the control, and an optional guard consulted before loading.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ranorex.Controls.Components;
using Ranorex.Controls.Models;

namespace Ranorex.Controls.Presenter
{
	internal abstract class PresenterBase
	{
		public enum Page
		{
			ChooseTechnology,
			ChooseApplication,
			ChooseBrowser,
			ChooseMobile,
			Progress,
			RemoteRecoding
		}

		public class PageDefinition
		{
			public string Title { get; set; }
			public InitPageDelegate Init { get; set; }
			public Func<Control> Create { get; set; }
			/// <summary>
			/// Null means the page always loads. A false result diverts to the fallback only when
			/// the caller supplies one.
			/// </summary>
			public Func<bool> Guard { get; set; }
		}

		public delegate void InitPageDelegate(
			Control pageControl,
			IController<Page, PageDefinition> controller, 
			INewRecordingModel model, 
			DialogState state, 
			INavigationControl navigation,
			ILayoutStyle style);

		/// <summary>
		/// Filled by derived constructors. The controller indexes it directly.
		/// </summary>
		public Dictionary<Page, PageDefinition> Pages { get; protected set; }

		public abstract Page GetDefaultPage();
	}
}
