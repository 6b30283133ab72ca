using System.Drawing;

namespace Ranorex.Core
{
	/// <summary>
	/// Descripbes the location on the screen.
	/// </summary>
	abstract class ScreenLocation
	{
		#region this

		/// <summary>
		/// Makes an instance from a screen location.
		/// </summary>
		/// <param name="p">The point to use as base.</param>
		public static ScreenLocation From(Point p)
		{
			return new StaticScreenLocation(p);
		}

		/// <summary>
		/// Makes an instance from a <see cref="Ranorex.Location"/> .
		/// </summary>
		/// <param name="loc">The location.</param>
		/// <param name="elem">The element to use.</param>
		/// <returns></returns>
		public static ScreenLocation From(Ranorex.Location loc, Element elem)
		{
			if (loc.IsImageBased)
				return new EvaluateOnceElementScreenLocation(loc, elem);

			return new ElementScreenLocation(loc, elem);
		}

		#endregion

		/// <summary>
		/// Gets or sets the last computed value. <c>null</c> if it has not yet been evaluated.
		/// </summary>
		public Point? LastValue { get; private set; }

		/// <summary>
		/// Evaluates the location of the screen position. The position is calculated each time.
		/// </summary>
		/// <returns></returns>
		public Point Evaluate()
		{
			Point result = EvaluateImpl();
			LastValue = result;
			return result;
		}

		protected abstract Point EvaluateImpl();

		private sealed class StaticScreenLocation : ScreenLocation
		{
			public StaticScreenLocation(Point p)
			{
				P = p;
			}

			public Point P { get; }

			protected override Point EvaluateImpl()
			{
				return P;
			}
		}

		private class ElementScreenLocation : ScreenLocation
		{
			public ElementScreenLocation(Ranorex.Location loc, Element elem)
			{
				Location = loc;
				Element = elem;
			}

			/// <summary>
			/// Gets the associated <see cref="Element"/>.
			/// </summary>
			public Element Element { get; }

			/// <summary>
			/// Gets the <see cref="Ranorex.Location"/> object.
			/// </summary>
			public Ranorex.Location Location { get; }

			protected override Point EvaluateImpl()
			{
				return (Location.GetScreenLocation(Element));
			}
		}

		private sealed class EvaluateOnceElementScreenLocation : ElementScreenLocation
		{
			public EvaluateOnceElementScreenLocation(Ranorex.Location loc, Element elem) : base(loc, elem)
			{
			}

			private Point? cachedValue;

			/// <inheritdoc />
			protected override Point EvaluateImpl()
			{
				return (cachedValue ??= base.EvaluateImpl());
			}
		}
	}
}
