/*
 * Replaces down, up, down, up of one button with a single DoubleClick record. This happens when
 * the first click's down and up durations together stay within Util's double-click time and the
 * second down lands close to the first. The new record keeps the first down's location, element
 * info, image data and screenshot, and its duration is the sum of all four.
 */
using System.Drawing;

namespace Ranorex.Core.Recorder.PostProcessor
{
	internal static class MouseDoubleClicksHandler
	{
		#region Apply

		public static void Apply(PostProcessState state)
		{
			var input = state.LA(4);
			if (input != null) {
				var mouse1 = input[0] as MouseRecordItem;
				var mouse2 = input[1] as MouseRecordItem;
				var mouse3 = input[2] as MouseRecordItem;
				var mouse4 = input[3] as MouseRecordItem;
				if (mouse1 != null && mouse2 != null && mouse3 != null && mouse4 != null &&
				    mouse1.Action == MouseAction.Down &&
				    mouse2.Action == MouseAction.Up &&
				    mouse3.Action == MouseAction.Down &&
				    mouse4.Action == MouseAction.Up &&
				    mouse1.Button == mouse2.Button &&
				    mouse2.Button == mouse3.Button &&
				    mouse3.Button == mouse4.Button) {

					var timespan = mouse1.Duration + mouse2.Duration;
					if (timespan <= Util.MouseDoubleClickTime && IsDoubleClickHit(mouse1.ScreenLocation, mouse3.ScreenLocation)) {
						state.Consume(4);
						var retVal = new MouseRecordItem(
							duration: mouse1.Duration + mouse2.Duration + mouse3.Duration + mouse4.Duration, 
							button: mouse1.Button, 
							mouseMoveTime: Configuration.Current.Recorder.MouseMoveTime, 
							screenLocation: mouse1.ScreenLocation, 
							elementLocation: mouse1.ElementLocation, 
							info: mouse1.Info, 
							action: MouseAction.DoubleClick, 
							comment: string.Empty, 
							owner: mouse1.Owner, 
							screenShotName: mouse1.ImageBasedLocation.ScreenshotName, 
							selectionRectangle: mouse1.ImageBasedLocation.ImageSelectionRectangle);
						retVal.HelperScreenshot = mouse1.HelperScreenshot;
						state.Emit(retVal, input);
					}
				}
			}
		}
		
		#endregion
		
		#region Private Helper Methods

		private static bool IsDoubleClickHit(Point first, Point second)
		{
			var sz = Util.MouseDoubleClickSize;

			// Each axis may differ by half the double-click size, rounded down by integer
			// division: a 4x4 size allows 2 pixels, and a 5x5 size also allows 2.
			if (System.Math.Abs(second.X - first.X) <= sz.Width/2 && System.Math.Abs(second.Y - first.Y) <= sz.Height/2)
				return true;
			return false;
		}

		#endregion Private Helper Methods
	}
}
