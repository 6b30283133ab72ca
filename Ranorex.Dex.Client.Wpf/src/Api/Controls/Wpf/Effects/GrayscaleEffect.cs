/*
 * Wraps a compiled pixel shader, loaded from a pack resource, as a WPF effect. The input brush
 * goes to sampler register 0, Desaturation to shader constant register 0 and Brightness to
 * register 1. The constructor assigns the shared shader and pushes the starting value of each
 * property: 0.0 desaturation and 1.0 brightness. The coercion callbacks reject out-of-range values
 * by keeping the current value instead of clamping.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System;

namespace Ranorex.Dex.Client.Api.Controls.Wpf.Effects
{
    public sealed class GrayscaleEffect : ShaderEffect
    {
        public GrayscaleEffect()
        {
            // Every instance uses the one static PixelShader object.
            PixelShader = pixelShader;

            // UpdateShaderValue sends each property's current value to the shader. Without these
            // calls the defaults would not reach the shader registers until the property changes.
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(DesaturationProperty);
            UpdateShaderValue(BrightnessProperty);
        }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty);  }
            set { SetValue(InputProperty, value); }
        }

        public double Desaturation
        {
            get { return (double)GetValue(DesaturationProperty); }
            set { SetValue(DesaturationProperty, value); }
        }

        public double Brightness
        {
            get { return (double)GetValue(BrightnessProperty); }
            set { SetValue(BrightnessProperty, value); }
        }

        /// <summary>
        /// Values outside [0, 1] are not clamped. For example, setting 1.5 returns the current
        /// Desaturation, so the property keeps its previous value.
        /// </summary>
        private static object CoerceDesaturationFactor(DependencyObject d, object value)
        {
            var effect = (GrayscaleEffect)d;
            var desat = (double)value;

            if(desat < 0.0 || desat > 1.0)
            {
                return effect.Desaturation;
            }

            return desat;
        }

        /// <summary>
        /// Only negative values are rejected, and there is no upper bound. Setting 3.0 is kept,
        /// while setting -0.5 leaves the previous Brightness in place.
        /// </summary>
        private static object CoerceBrightnessFactor(DependencyObject d, object value)
        {
            var effect = (GrayscaleEffect)d;
            var brightness = (double)value;

            if(brightness < 0.0)
            {
                return effect.Brightness;
            }

            return brightness;
        }

        private static PixelShader pixelShader = new PixelShader() { UriSource = new Uri("pack://application:,,,/Ranorex.Dex.Client.Wpf;component/Effects/Shaders/GrayscaleEffect.ps") };
        public static readonly DependencyProperty InputProperty =  ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(GrayscaleEffect), 0);
        /// <summary>
        /// The 0.0 default is sent to constant register 0, and every change passes through
        /// CoerceDesaturationFactor first.
        /// </summary>
        public static readonly DependencyProperty DesaturationProperty = DependencyProperty.Register("Desaturation", typeof(double), typeof(GrayscaleEffect), new UIPropertyMetadata(0.0, PixelShaderConstantCallback(0), CoerceDesaturationFactor));
        public static readonly DependencyProperty BrightnessProperty = DependencyProperty.Register("Brightness", typeof(double), typeof(GrayscaleEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(1), CoerceBrightnessFactor));
    }
}
