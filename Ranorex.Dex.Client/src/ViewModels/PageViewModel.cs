/*
 * Page view model whose Title setter raises PropertyChanged only when the value changes.
 */
namespace Ranorex.Dex.Client.ViewModels
{
    public abstract class PageViewModel : ViewModel, IPageViewModel
    {
        private string title;

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }
    }
}
