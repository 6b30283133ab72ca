/*
 * Plain mutable value types for a point and for a rectangle given by its origin, width and height,
 * all stored as doubles.
 */
namespace Ranorex.Plugin.Wpf
{
    public struct RxPoint
    {
        public double X { get; set; }
        public double Y { get; set; }

        public RxPoint(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public struct RxRect
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public RxRect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        private static RxRect CreateEmptyRect()
        {
            // Empty has an infinite origin and a negative infinite size, so it differs from
            // default(RxRect), whose fields are all zero.
            return new RxRect
            {
                X = double.PositiveInfinity,
                Y = double.PositiveInfinity,
                Width = double.NegativeInfinity,
                Height = double.NegativeInfinity,
            };
        }

        public static readonly RxRect Empty = CreateEmptyRect();
    }
}
