/*
 * Looks at a mouse down followed by an up of the same button and handles the pair one of four
 * ways. When the IsMouseMove check passes on the same element with fixed locations, the up is
 * rebased onto the down's element and left unconsumed. When it passes on different elements, the
 * pair is re-emitted with a synthetic move between them. Otherwise a down shorter than the
 * double-click time becomes one Click record, and a longer one just passes its screenshot to the
 * up.
 */
using System.Drawing;

namespace Ranorex.Core.Recorder.PostProcessor
{
	internal static class MouseClicksHandler
	{
		#region Apply

		public static void Apply(PostProcessState state)
		{
			var input = state.LA(2);
			if (input != null) {
				var mouse1 = input[0] as MouseRecordItem;
				var mouse2 = input[1] as MouseRecordItem;
				if (mouse1 != null && mouse2 != null &&
				    mouse1.Action == MouseAction.Down &&
				    mouse2.Action == MouseAction.Up &&
				    mouse1.Button == mouse2.Button) {

				    // Same element means the same ElementInfo object, or two non-null infos with
				    // equal Id.
				    var sameElement = mouse1.Info == mouse2.Info || (mouse1.Info != null && mouse2.Info != null && mouse1.Info.Id == mouse2.Info.Id);
				    var notMoved = Util.IsMouseMove(mouse1.ScreenLocation, mouse2.ScreenLocation);
				    var sameLoc = mouse1.ElementLocation.IsFixed && mouse2.ElementLocation.IsFixed;
				    if (notMoved && sameElement && sameLoc) {
				    	// relocate the mouse up relative to the element and location of the mouse down
				    	var down = mouse1;
				    	var up = mouse2;
				    	var loc = down.ElementLocation.FixedLocation;
				    	var deltaDown = down.ScreenLocation;
				    	var deltaUp = up.ScreenLocation;
				    	// The up's location is the down's fixed location plus the screen delta:
				    	// down fixed at (10,5) with screen points (100,200) then (103,198) gives
				    	// (13,3).
				    	var modifiedOffset = new Point(deltaUp.X - deltaDown.X + loc.X, deltaUp.Y - deltaDown.Y + loc.Y);
				    	up.Info.Id = down.Info.Id;
				    	up.Info.Path = down.Info.Path;
				    	// Clearing the cached element and live reference leaves the up with only
				    	// the Id and Path copied from the down.
				    	up.Info.Element = null;
				    	up.Info.LiveReferenceElement = null;
				    	up.ElementLocation = new Location(modifiedOffset);
				    } else if (notMoved && !sameElement) {
				    	var down = mouse1;
				    	var up = mouse2;
				    	
				    	state.Consume(2);
				    	state.Emit(down, mouse1);
				    	var mouseMove = (MouseRecordItem)down.Clone();
				    	mouseMove.Action = MouseAction.Move;
				    	if (down.ElementLocation.IsFixed) {
				    		// The move is nudged off the down point: 8 right and 8 up for fixed
				    		// locations, or 0.1 toward the centre for proportional ones, e.g.
				    		// (0.7, 0.2) becomes (0.6, 0.3).
				    		mouseMove.ElementLocation = new Location(down.ElementLocation.FixedLocation + new Size(8, -8));
				    	} else {
				    		if (Configuration.Current.Recorder.CoordinateMode == Core.Recorder.Recorder.CoordinateMode.CalculateFrequently) {
				    			mouseMove.ElementLocation = Location.UpperRight;
				    		} else {
				    			var loc = down.ElementLocation.ProportionalLocation;
				    			mouseMove.ElementLocation = new Location(
				    				loc.X > 0.5 ? (loc.X - 0.1) : (loc.X + 0.1),
				    				loc.Y > 0.5 ? (loc.Y - 0.1) : (loc.Y + 0.1));
				    		}
				    	}
				    	state.Emit(mouseMove);
				    	state.Emit(up, mouse2);
				    	return;
				    } else if (mouse1.Duration < Util.MouseDoubleClickTime) {
						state.Consume(2);
						var retVal = new MouseRecordItem(
							duration: mouse1.Duration + mouse2.Duration, 
							button: mouse1.Button, 
							mouseMoveTime: Configuration.Current.Recorder.MouseMoveTime, 
							screenLocation: mouse1.ScreenLocation, 
							elementLocation: mouse1.ElementLocation, 
							info: mouse1.Info, 
							action: MouseAction.Click, 
							comment: string.Empty, 
							owner: mouse1.Owner, 
							screenShotName: mouse1.ImageBasedLocation.ScreenshotName, 
							selectionRectangle: mouse1.ImageBasedLocation.ImageSelectionRectangle);
						retVal.HelperScreenshot = mouse1.HelperScreenshot;
						state.Emit(retVal, input);
				    } else {
						mouse2.HelperScreenshot = mouse1.HelperScreenshot;
					}
				}
			}
		}

		#endregion Apply
	}
}
