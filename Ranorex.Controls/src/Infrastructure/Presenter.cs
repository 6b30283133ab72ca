using System;

namespace Ranorex.Controls.Infrastructure
{
    /// <summary>
    /// The presenter of a view and its model (MVP): it starts its work when the view is initialized.
    /// </summary>
    internal abstract class Presenter<TView, TModel> : IHandelsEvents, IDisposable
        where TView : class, IView
    {
        protected TView view;
        protected TModel model;

        protected Presenter(TView view, TModel model)
        {
            this.view = view;
            this.model = model;
            view.EventViewInitialized += OnViewInitialized;
        }

        protected abstract void OnViewInitialized(IView sender);

        public virtual void RegisterEvents()
        { }

        public virtual void UnregisterEvents()
        { }

        public virtual void Dispose()
        {
            if (view != null)
                view.EventViewInitialized -= OnViewInitialized;
        }
    }
}
