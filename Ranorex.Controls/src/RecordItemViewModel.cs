/*
 * View model for one row of the recorder list. It is either a placeholder with a display name and
 * no RecordItem, or a wrapper around a recorded item and its number. Only Detail1 raises change
 * notification.
 */
using Ranorex.Core.Recorder;
using Ranorex.Mvvm;

namespace Ranorex.Controls
{
	internal class RecordItemViewModel : ViewModel
	{
		public RecordItem Item { get; private set; }
		public int DisplayNumber { get; private set; }
		public bool IsNew { get; set; }
		public bool ShouldBeDeleted { get; set; }
		public string DisplayName { get; set; }

		string detail1;
		public string Detail1
		{
			get { return detail1; }
			set { SetProperty(ref detail1, value); }
		}
		public string Detail2 { get; set; }
		public System.Windows.Media.Imaging.BitmapImage Image { get; set; }

		public RecordItemViewModel(string displayName, int displayNr)
		{
			Item = null;
			DisplayNumber = displayNr;
			DisplayName = displayName;
		}

		public RecordItemViewModel(RecordItem i, int nr)
		{
			Item = i;
			DisplayNumber = nr;
		}
	}
}
