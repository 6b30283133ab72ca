using ICSharpCode.SharpDevelop;

namespace Ranorex.Sharpdevelop
{
	/// <summary>
	/// Navigation point of a test suite, recording or repository view: the selected rows of the file's view.
	/// Jumping to it opens the file and selects the rows again.
	/// </summary>
	public class RxViewNavigationPoint : INavigationPoint
	{
		private readonly int[] selectedIndices;

		public RxViewNavigationPoint(int[] selectedIndices, string fileName, string description)
		{
			this.selectedIndices = selectedIndices ?? new int[0];
			FileName = fileName;
			Description = description;
		}

		public string FileName { get; }

		public string Description { get; }

		public void JumpTo()
		{
			var view = FileService.OpenFile(FileName) as RxViewContent;
			if (view != null && view.itemsSelectable != null)
			{
				view.itemsSelectable.SelectItems(selectedIndices);
			}
		}
	}
}
