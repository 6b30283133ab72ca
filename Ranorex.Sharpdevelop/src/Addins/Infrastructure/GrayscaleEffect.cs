/*
 * Applies a WPF pixel shader, loaded once from this assembly's resources, to the element it is
 * attached to, and feeds it two tunable constants. The constructor assigns the shared shader and
 * then pushes the sampler and both constants to it, with the sampler first. Desaturation (default
 * 0, constant register 0) is held within 0 to 1. Brightness (default 1, register 1) must stay
 * non-negative. A value outside these ranges is coerced back to the current value rather than
 * clamped.
 */
using System;
using Windows = System.Windows;
using Media = System.Windows.Media;

namespace Ranorex.Addins.Infrastructure
{
    /// <summary>
    /// https://learn.microsoft.com/en-us/dotnet/framework/wpf/advanced/pixel-shader-effects?redirectedfrom=MSDN#pixel-shader-effect-walkthrough-applying-an-effect
    /// </summary>
    internal sealed class GrayscaleEffect : Media.Effects.ShaderEffect
    {
        #region ctor

        public GrayscaleEffect()
        {
            // Every instance points at the one static shader object instead of loading its own.
            PixelShader = pixelShader;

            // Must initialize sampler (brush) before it can be updated
            UpdateShaderValue(InputProperty);

            // Initialize other properties
            UpdateShaderValue(DesaturationProperty);
            UpdateShaderValue(BrightnessProperty);
        }
        #endregion

        #region variables

        /// <summary>
        /// Created once per type from a pack URI into this assembly, so the shader file must be
        /// compiled in as a resource at that path.
        /// </summary>
        private static Media.Effects.PixelShader pixelShader = new()
        {
            UriSource = new Uri("pack://application:,,,/Ranorex.Sharpdevelop;component/Infrastructure/Effects/Shaders/GrayscaleEffect.ps")
        };
        #endregion

        #region properties

        public Media.Brush Input
        {
            get { return (Media.Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        /// <summary>
        /// Sampler register 0. Used as an element's Effect, WPF supplies the element's own
        /// rendering here by default.
        /// </summary>
        public static readonly Windows.DependencyProperty InputProperty =
            RegisterPixelShaderSamplerProperty(
                "Input",
                typeof(GrayscaleEffect),
                0);

        public double Desaturation
        {
            get { return (double)GetValue(DesaturationProperty); }
            set { SetValue(DesaturationProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Desaturation.  This enables animation, styling, binding, etc...
        public static readonly Windows.DependencyProperty DesaturationProperty =
             Windows.DependencyProperty.Register("Desaturation", typeof(double), typeof(GrayscaleEffect),
                 new Windows.UIPropertyMetadata(0d, PixelShaderConstantCallback(0), CoerceDesaturationFactor));

        public double Brightness
        {
            get { return (double)GetValue(BrightnessProperty); }
            set { SetValue(BrightnessProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Brightness.  This enables animation, styling, binding, etc...
        public static readonly Windows.DependencyProperty BrightnessProperty =
            Windows.DependencyProperty.Register("Brightness", typeof(double), typeof(GrayscaleEffect),
                new Windows.UIPropertyMetadata(1d, PixelShaderConstantCallback(1), CoerceBrightnessFactor));
        #endregion

        #region methods

        /// <summary>
        /// Rejects anything outside 0 to 1 by returning the current Desaturation, so setting 1.5
        /// while it is 0.3 leaves 0.3. The bounds 0 and 1 themselves pass.
        /// </summary>
        private static object? CoerceDesaturationFactor(Windows.DependencyObject d, object? value)
        {
            GrayscaleEffect effect = (GrayscaleEffect)d;
            double newDesaturationFactor = (double)value!;

            return newDesaturationFactor < 0.0 || newDesaturationFactor > 1.0
                ? effect.Desaturation
                : newDesaturationFactor;
        }

        /// <summary>
        /// Only negative values are replaced by the current Brightness. There is no upper limit, so
        /// 2.0 is kept while -0.5 is dropped.
        /// </summary>
        private static object? CoerceBrightnessFactor(Windows.DependencyObject d, object value)
        {
            GrayscaleEffect effect = (GrayscaleEffect)d;
            double newBrigthnessFactor = (double)value;

            return newBrigthnessFactor < 0.0
                ? effect.Brightness
                : newBrigthnessFactor;
        }
        #endregion
    }
}
