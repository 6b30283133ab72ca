/*
 * Holds the settings of one touch action: its type, pointer, location, and the three durations
 * used for taps, long touches and moves. The parameterless and three-argument constructors fill in
 * defaults of 100 ms for a touch, 1000 ms for a long touch and 100 ms for a move. The
 * ExpandableObjectConverter lets property grids expand the object.
 */
using System;
using System.ComponentModel;

namespace Ranorex.Core.Recorder.Touch
{
	[Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
	public class TouchEvent
	{
		internal const int DefaultTouchDurationMs = 100;
		internal const int DefaultLongTouchDurationMs = 1000;
		internal const int DefaultMoveDurationMs = 100;

		public static readonly Duration DefaultTouchDuration = new Duration(DefaultTouchDurationMs);
		public static readonly Duration DefaultLongTouchDuration = new Duration(DefaultLongTouchDurationMs);
		public static readonly Duration DefaultMoveDuration = new Duration(DefaultMoveDurationMs);
		
		private Location elementLocation;

		/// <summary>
		/// Several names are aliases sharing one value, e.g. Click, SingleTap and Touch are equal,
		/// so switches and comparisons cannot tell them apart.
		/// </summary>
		public enum TouchTypes { Touch, DoubleTap, LongTouch, TouchStart, TouchMove, TouchEnd, DoubleTouch = DoubleTap, Click = Touch, LongClick = LongTouch, SingleTap = Touch, Down = TouchStart }

		public TouchEvent() : this(TouchTypes.Touch, 0, null, DefaultTouchDuration, DefaultLongTouchDuration, DefaultMoveDuration)
		{}
		public TouchEvent(TouchTypes type, int pointerId, Location location) : this(type, pointerId, location, DefaultTouchDuration, DefaultLongTouchDuration, DefaultMoveDuration)
		{}

		public TouchEvent(TouchTypes type, int pointerId, Location location, Duration touchDuration,
		               Duration longTouchDuration, Duration moveDuration)
		{
			TouchType = type;
			PointerId = pointerId;
			ElementLocation = location;
			TouchDuration = touchDuration;
			LongTouchDuration = longTouchDuration;
			MoveDuration = moveDuration;
		}

		[Browsable(false)]
		public int PointerId { get; set; }

		[DisplayName("Touch type")]
		public TouchTypes TouchType { get; set; }

		[DisplayName("Location")]
		public Location ElementLocation
		{
			get { return elementLocation; }
			// Null becomes Location.Center, so the default constructor's null location ends up
			// centred.
			set { elementLocation = value ?? Location.Center; }
		}

		[DisplayName("Touch duration")]
		public Duration TouchDuration { get; set; }
		
		[DisplayName("Long touch duration")]
		public Duration LongTouchDuration { get; set; }

		[DisplayName("Move duration")]
		public Duration MoveDuration { get; set; }
	}
}
