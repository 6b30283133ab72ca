using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Ranorex;

namespace Ranorex.Controls
{
	internal class RecorderToolDesignTimeViewModel
	{
		/// <summary>
		/// The two filler strings differ only by a trailing space.
		/// </summary>
		private const string Lorem = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam ";
		private const string Lorem2 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam";

		/// <summary>
		/// Four sample rows numbered 4 down to 1, matching the newest-first order of the live list.
		/// Two rows carry an empty image and two carry long filler text.
		/// </summary>
		public IEnumerable<RecordItemViewModel> Items { get; } = new List<RecordItemViewModel>
		{
			new RecordItemViewModel("Mouse", 4){Detail1 = "Some", Detail2 = "other"},
			new RecordItemViewModel("Key Sequence", 3){Detail1 = Lorem, Detail2 = Lorem, Image = new BitmapImage()},
			new RecordItemViewModel("Mouse", 2){Detail1 = Lorem, Detail2 = Lorem2},
			new RecordItemViewModel("Mouse", 1){Detail1 = "Some", Detail2 = "other", Image = new BitmapImage()}
		};
	}
}
