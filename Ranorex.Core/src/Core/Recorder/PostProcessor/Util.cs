using System;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core.Recorder.Touch;

namespace Ranorex.Core.Recorder.PostProcessor
{
  internal static class Util
  {
    /// <summary>Duration that has been used to hold the touch action until it was long enough to create a long touch.</summary>
    public const int LongTouchTime = 1200;

    public static Size MouseDoubleClickSize => SystemInformation.DoubleClickSize;

    public static Duration MouseDoubleClickTime => new Duration(SystemInformation.DoubleClickTime);

    // true, if p1 and p2 are far enough apart to be considered a movement 
    public static bool IsMouseMove(Point p1, Point p2)
    {
      return Math.Abs(p1.X - p2.X) + Math.Abs(p1.Y - p2.Y) > 10;
    }

    // true, if p1 and p2 are far enough apart to be considered a movement 
    public static bool IsTouchMove(Point p1, Point p2)
    {
      return Math.Abs(p1.X - p2.X) + Math.Abs(p1.Y - p2.Y) > 15;
    }

    // true, if k is a left edit control modifier key (ctrl, alt, shift)
    public static bool IsLeftModifierKey(Keys k)
    {
      switch (k)
      {
        case Keys.LControlKey:
        case Keys.LMenu:
        case Keys.LShiftKey:
          return true;
      }

      return false;
    }

    // true, if k is a left or right edit control modifier key (ctrl, alt, shift)
    public static bool IsModifierKey(Keys k)
    {
      switch (k)
      {
        case Keys.LControlKey:
        case Keys.LMenu:
        case Keys.LShiftKey:
        case Keys.RShiftKey:
        case Keys.RMenu:
        case Keys.RControlKey:
          return true;
      }

      return false;
    }
		

    public static bool IsDoubleTapHit(Point first, Point second)
    {
      return (Math.Abs(second.X - first.X) <= 12) && (Math.Abs(second.Y - first.Y) <= 12);
    }

    public static Point GetRelativePixels(TouchRecordItem tre)
    {
      var refLoc = tre.Info.Element.ScreenRectangle;

      // Try getting touch point using location, otherwise use pixels and corresponding helper image
      // note: If a specific location was set by user (i.e. touch location is not part of repository item), then we can directly use the location
      if (tre.ElementLocation.IsFixed)
        return tre.ElementLocation.FixedLocation;

      var ptTargetOld = tre.ElementLocation.GetElementLocation(tre.Info.Element);
      return new Point(ptTargetOld.X - refLoc.X, ptTargetOld.Y - refLoc.Y);
    }
  }
}
