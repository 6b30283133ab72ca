/*
 * Computes the geometry a radial progress bar template needs from a ProgressBar's size, value
 * range and four attached style parameters. FixParam returns values that depend only on size and
 * parameters: center, start point, side length, background circle, arc size and stroke. VarParam
 * returns values that also depend on the current value: angle, end point and large-arc flag. Both
 * converters choose the result by a string converter parameter and throw NotSupportedException for
 * anything else. All points lie in the largest square that fits the control, and the end point is
 * the start point rotated about the center by the value's angle plus OffsetAngle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ranorex.Common.Extensions;
using Ranorex.Common.Math;
using Ranorex.Mvvm.Converters;

namespace Ranorex.Controls.Wpf.Themes.StyleParams
{
    /// <summary>
    /// Represents typed radial progress bar style values.
    /// </summary>
    /// <remarks>
    /// These can be bound in XAML to custom style parameters exported by a radial progress bar style.
    /// </remarks>
    /// <example>
    ///   <code lang="xml">
    ///     <![CDATA[
    ///     <RadialProgressBar BarTickness="{Binding ., Converter={x:Static Params:RadialProgressBarParams.FixParam}, ConverterParameter=ArcThickness}" />
    ///     ]]>
    ///   </code>
    /// </example>
    public static class RadialProgressBarParams
    {
        /// <summary>
        /// Stroke width as a fraction of the radius; the default 0.3 gives a 12 pixel stroke at
        /// radius 40, and values above 2 make the "arcsize" result negative, which the Size
        /// constructor rejects.
        /// </summary>
        public static readonly DependencyProperty BarThicknessProperty =
            DependencyProperty.RegisterAttached("BarThickness",
                                                typeof(double),
                                                typeof(RadialProgressBarParams),
                                                new PropertyMetadata(0.3));

        public static double GetBarThickness(DependencyObject obj)
        {
            return (double) obj.GetValue(BarThicknessProperty);
        }

        public static void SetBarThickness(DependencyObject obj, double value)
        {
            obj.SetValue(BarThicknessProperty, value);
        }

        /// <summary>
        /// Registered under the name CircleRadius and accessed through GetCircleRadius and
        /// SetCircleRadius; it scales the square's side for the "circle" parameter, so the default
        /// 1.0 yields the full side length.
        /// </summary>
        public static readonly DependencyProperty BackgroundThicknessProperty =
            DependencyProperty.RegisterAttached("CircleRadius",
                                                typeof(double),
                                                typeof(RadialProgressBarParams),
                                                new PropertyMetadata(1.0));

        public static double GetCircleRadius(DependencyObject obj)
        {
            return (double) obj.GetValue(BackgroundThicknessProperty);
        }

        public static void SetCircleRadius(DependencyObject obj, double value)
        {
            obj.SetValue(BackgroundThicknessProperty, value);
        }

        /// <summary>
        /// When true, CalcAngle maps the value range onto 360 down to 0 degrees instead of 0 up to
        /// 360.
        /// </summary>
        public static readonly DependencyProperty InvertedProperty =
            DependencyProperty.RegisterAttached("Inverted",
                                                typeof(bool),
                                                typeof(RadialProgressBarParams),
                                                new PropertyMetadata(false));

        public static bool GetInverted(DependencyObject obj)
        {
            return (bool) obj.GetValue(InvertedProperty);
        }

        public static void SetInverted(DependencyObject obj, bool value)
        {
            obj.SetValue(InvertedProperty, value);
        }

        /// <summary>
        /// Degrees added to the rotation of both the start and the end point, turning the whole arc
        /// about the center; 0 keeps the start at the top.
        /// </summary>
        public static readonly DependencyProperty OffsetAngleProperty =
            DependencyProperty.RegisterAttached("OffsetAngle",
                                                typeof(double),
                                                typeof(RadialProgressBarParams),
                                                new PropertyMetadata(0d));

        public static double GetOffsetAngle(DependencyObject obj)
        {
            return (double) obj.GetValue(OffsetAngleProperty);
        }

        public static void SetOffsetAngle(DependencyObject obj, double value)
        {
            obj.SetValue(OffsetAngleProperty, value);
        }

        /// <summary>
        /// Maps Value from Minimum..Maximum onto 0..360 degrees, reversed when Inverted is set,
        /// then clamps into 0.001..359.999 so an empty bar still yields a tiny arc and a full bar
        /// never puts the end point exactly back on the start point; a computed 360 becomes 359.999
        /// and 0 becomes 0.001.
        /// </summary>
        private static double CalcAngle(ProgressBar prog)
        {
            bool inv = GetInverted(prog);
            var begin = inv ? 360.0 : 0;
            var end = inv ? 0 : 360.0;
            return MathEx.Interpolate(prog.Value, prog.Minimum, prog.Maximum, begin, end)
                       .Clamp(0.001, 359.999);
        }

        /// <summary>
        /// Rotates start by angle degrees about (radius, radius), the center of the square;
        /// positive angles turn clockwise on screen because the WPF y axis points down.
        /// </summary>
        private static Point RotatePoint(Point start, double radius, double angle)
        {
            Matrix m = new();
            m.RotateAt(angle, radius, radius);
            return m.Transform(start);
        }

        /// <summary>
        /// Rotates the unrotated start point by value angle plus OffsetAngle in one step, so the
        /// end stays on the same circle as FixParam's "start".
        /// </summary>
        private static Point CalcEndPoint(ProgressBar prog)
        {
            double angle = CalcAngle(prog) + GetOffsetAngle(prog);

            double r = CalcRadius(prog);
            double stroke = CalcStroke(prog);
            Point begin = CalcStartPoint(r, stroke);

            return RotatePoint(begin, r, angle);
        }

        private static double CalcStroke(ProgressBar prog)
        {
            return GetBarThickness(prog) * CalcRadius(prog);
        }

        /// <summary>
        /// The smaller side keeps the circle inside a non-square control; before the first layout
        /// pass both actual sizes are 0, so every derived value is 0.
        /// </summary>
        private static double CalcSize(ProgressBar prog)
        {
            return Math.Min(prog.ActualWidth, prog.ActualHeight);
        }

        private static double CalcRadius(ProgressBar prog)
        {
            return CalcSize(prog) / 2;
        }

        /// <summary>
        /// Top center, moved down by half the stroke so the arc line runs along the middle of the
        /// stroke and its outer edge touches the top border.
        /// </summary>
        private static Point CalcStartPoint(double radius, double stroke)
        {
            return new Point(radius, stroke / 2);
        }

        #region Converter functions

        /// <summary>
        /// v must be the ProgressBar itself, otherwise the cast throws InvalidCastException.
        /// Example for a 100 x 80 control with default parameters: size 80, r 40, stroke 12, center
        /// (40,40), start (40,6), circle 80, arcsize 34 x 34.
        /// </summary>
        public static readonly FuncConvertDelegate FixParam = (v, p) =>
                                                              {
                                                                  ProgressBar prog = (ProgressBar) v;

                                                                  // Always include these values in the calculation
                                                                  double size = CalcSize(prog);
                                                                  double r = CalcRadius(prog);
                                                                  double stroke = CalcStroke(prog);

                                                                  var pp = p as string;
                                                                  if (pp != null)
                                                                  {
                                                                      // Names are matched case-sensitively, so "Center"
                                                                      // ends in the exception below.
                                                                      switch (pp)
                                                                      {
                                                                          case "center":
                                                                              return new Point(r, r);
                                                                          case "start":
                                                                              // Rotated by OffsetAngle alone, matching the start
                                                                              // point CalcEndPoint rotates further.
                                                                              return RotatePoint(CalcStartPoint(r, stroke),
                                                                                                 r,
                                                                                                 GetOffsetAngle(prog));
                                                                          case "size":
                                                                              return size;
                                                                          case "circle":
                                                                              return size * GetCircleRadius(prog);
                                                                          case "arcsize":
                                                                              // Circle radius minus half the stroke, the same
                                                                              // inset as the start point, so an arc of this size
                                                                              // passes through both computed points.
                                                                              return new Size((r - (stroke / 2)),
                                                                                              (r - (stroke / 2)));
                                                                          case "stroke":
                                                                              return stroke;
                                                                      }
                                                                  }

                                                                  // Also reached for a null or non-string parameter.
                                                                  throw new NotSupportedException(
                                                                      $"Cannot calculate radial progress bar style parameter '{p}'.");
                                                              };

        /// <summary>
        /// Only v[0] is read and must be the ProgressBar; further entries in the values array are
        /// not used by this code.
        /// </summary>
        public static readonly FuncMultiConvertDelegate VarParam = (v, p) =>
                                                                   {
                                                                       ProgressBar prog = (ProgressBar) v[0];

                                                                       var pp = p as string;
                                                                       if (pp != null)
                                                                       {
                                                                           switch (pp)
                                                                           {
                                                                               case "angle":
                                                                                   return CalcAngle(prog);
                                                                               case "end":
                                                                                   // "end" includes OffsetAngle while "angle" does not,
                                                                                   // so "angle" is the value's share of the circle
                                                                                   // alone.
                                                                                   return CalcEndPoint(prog);
                                                                               case "larc":
                                                                                   // Large-arc flag: an arc between two points can go
                                                                                   // the short or the long way round, and a value such
                                                                                   // as 200 degrees needs the long way.
                                                                                   return CalcAngle(prog) > 180.0;
                                                                           }
                                                                       }

                                                                       throw new NotSupportedException(
                                                                           $"Cannot calculate radial progress bar style parameter '{p}'.");
                                                                   };

        #endregion
    }
}
