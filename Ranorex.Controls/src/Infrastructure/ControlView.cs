using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ranorex.Controls.Properties;

// ReSharper disable InconsistentNaming
namespace Ranorex.Controls.Infrastructure
{
    using ComboBox = System.Windows.Forms.ComboBox;
    /// <summary>
    /// Base user control for views used in the MVP pattern.
    /// </summary>
    internal class ControlView : UserControl, IView, IErrorProvider, IHandelsEvents
    {
		/// <summary>
		/// Set in OnLoad, so Initialize only raises the event once the control has loaded.
		/// </summary>
		private bool isLoaded;

		/// <summary>
		/// Raised when the form has been initialized. Use this event for linking up to
		/// the presenter and other additional initialization tasks.
		/// </summary>
		public event ViewEvent EventViewInitialized =
			delegate { };

		protected ControlView()
        { }

        /// <summary>
        /// Unwire and unlink any controller bindings from within <see cref="UnregisterEvents"/>.
        /// </summary>
        public virtual void UnregisterEvents()
        { }

        /// <summary>
        /// Wire and link the view with the controller within <see cref="RegisterEvents"/>.
        /// </summary>
        public virtual void RegisterEvents()
        { }

        /// <summary>
        /// Raises the EventViewInitialized event if the view has already been loaded.
        /// </summary>
        public void Initialize()
        {
            // Calls made before loading do nothing, because OnLoad raises the event itself.
            // Calling after loading raises it again.
            if (isLoaded)
				SendInit();
        }


        protected static readonly IValidator<string> NonEmptyString =
            new NonEmptyStringValidator();


		public DialogResult ShowError(Exception exc, MessageBoxButtons actions = MessageBoxButtons.OK)
		{
			return ViewCommon.ShowError(this, exc, actions);
		}

		public DialogResult ShowError(string msg, string caption, string details, MessageBoxButtons actions = MessageBoxButtons.OK)
		{
			return ViewCommon.ShowError(this, msg, caption, details, actions);
		}

		public void Clear() { }

		protected static void Validate<T>(IValidator<T> validator, T value, IErrorProvider errorProvider, Action<T> executeIfValid)
        {
            ViewCommon.Validate(validator, value, errorProvider, executeIfValid);
        }

        protected static void FillComboBox<T>(ComboBox target, IEnumerable<T> items, Func<T, object> selector = null)
        {
            ViewCommon.FillComboBox(target, items, selector);
        }

        protected static bool TrySelectItem<T>(ComboBox target, T item)
        {
            return ViewCommon.TrySelectItem(target, item);
        }

        protected static T SelectedItemOrDefault<T>(ComboBox target)
        {
            return ViewCommon.SelectedItemOrDefault<T>(target);
        }

        protected static T SelectedItemOrDefault<T>(ComboBox target, T def)
        {
            return ViewCommon.SelectedItemOrDefault(target, def);
        }

		/// <summary>
		/// Explicit so IView callers can marshal work to the UI thread through Control.Invoke.
		/// </summary>
		object IView.Invoke(Delegate invoker)
		{
			return Invoke(invoker);
		}

		protected override void OnLoad(EventArgs e)
		{
			// base.OnLoad runs first, so Load handlers finish before presenters receive the event.
			base.OnLoad(e);
			isLoaded = true;
			SendInit();
		}


		protected void SendInit()
		{
			EventViewInitialized(this);
		}
	}
}
