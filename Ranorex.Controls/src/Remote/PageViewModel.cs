using System;
using Ranorex.Mvvm;

namespace Ranorex.Controls.Remote
{
    /// <summary>
    /// A page of the endpoints pad: its title and which of the pad's buttons it shows.
    /// </summary>
    internal abstract class PageViewModel : ViewModel
    {
        private string title;

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value, () => Title); }
        }

        public virtual Boolean ShowActionButtons => true;

        public virtual Boolean ShowHomeButton => true;
    }
}
