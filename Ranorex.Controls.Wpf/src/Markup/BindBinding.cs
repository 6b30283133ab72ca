using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace Ranorex.Controls.Wpf.Markup
{
    /// <summary>
    /// Binds a target property to another property that is (hidden) wrapped by another property (see "Path") and propagates (changes and validation) of it.
    /// </summary>
    public class BindBinding : MarkupExtension
    {
        #region Constructor
        public BindBinding() : this(null)
        {
        }

        /// <summary>
        /// Validation on exceptions and on data errors starts enabled, unlike on a plain Binding.
        /// </summary>
        public BindBinding(PropertyPath path)
        {
            Path = path;
            ValidatesOnExceptions = true;
            ValidatesOnDataErrors = true;
        }
        #endregion

        #region Dependency properties
        /// <summary>
        /// Gets or sets the path of the final property to be bound.
        /// </summary>
        /// <value>The path.</value>
        [ConstructorArgument("path")]
        public PropertyPath Path { get; set; }

        ///<summary>
        /// Gets or sets the binding mode.
        /// </summary>
        public BindingMode Mode { get; set; } = BindingMode.Default;

        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        /// <value>The name of the element.</value>
        public string ElementName { get; set; }

        /// <summary>
        /// Gets or sets the relative source.
        /// </summary>
        /// <value>The relative source.</value>
        public RelativeSource RelativeSource { get; set; }

        /// <summary>
        /// Gets or sets the converter.
        /// </summary>
        /// <value>The converter.</value>
        public IValueConverter Converter { get; set; }

        /// <summary>
        /// Gets or sets the converter parameter.
        /// </summary>
        /// <value>The converter parameter.</value>
        public object ConverterParameter { get; set; }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>The source.</value>
        public object Source { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [validates on data errors].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [validates on data errors]; otherwise, <c>false</c>.
        /// </value>
        public bool ValidatesOnDataErrors { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [validates on exceptions].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [validates on exceptions]; otherwise, <c>false</c>.
        /// </value>
        public bool ValidatesOnExceptions { get; set; }

        /// <summary>
        /// Gets or sets the update source trigger.
        /// </summary>
        /// <value>The update source trigger.</value>
        public UpdateSourceTrigger UpdateSourceTrigger { get; set; }

        /// <summary>
        /// Gets or sets the converter culture.
        /// </summary>
        /// <value>The converter culture.</value>
        [TypeConverter(typeof(CultureInfoIetfLanguageTagConverter))]
        public System.Globalization.CultureInfo ConverterCulture { get; set; }

        /// <summary>
        /// Name of the wrapper's inner property. For example, Path "Name" is bound as
        /// "Name.IntermediateValue".
        /// </summary>
        private static readonly string BindPropertyName = "IntermediateValue";
        #endregion

        #region Public methods
        /// <summary>
        /// When implemented in a derived class, returns an object that is provided as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">A service provider helper that can provide services for the markup extension.</param>
        /// <returns>The object value to set on the property where the extension is applied.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var target = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            var targetObject = target?.TargetObject as DependencyObject;

            // Without a DependencyObject target there is nothing to bind, so no value is provided.
            if (targetObject == null)
            {
                // Inside a template the target is a shared placeholder; the extension itself is
                // returned so it is evaluated again for each template instance.
                if (target?.TargetObject != null && target.TargetObject.GetType().FullName == "System.Windows.SharedDp")
                    return this;
                return null;
            }

            // ToolTip targets get no value and only a trace message.
            if (targetObject is ToolTip)
            {
                Trace.WriteLine("Binding Error: BindBinding currently cannot be used on tooltips. Use a normal binding instead (if needed element relative).");
                return null;
            }

            var targetProperty = target.TargetProperty as DependencyProperty;
            if (targetProperty == null)
            {
                return null; // this is the case when using in templates or styles
            }

            // Path is required, because its text is read here to build the inner path.
            var binding = new Binding
            {
                Path = new PropertyPath(Path.Path + "." + BindPropertyName),
                ValidatesOnDataErrors = ValidatesOnDataErrors,
                ValidatesOnExceptions = ValidatesOnExceptions,
                Converter = Converter,
                ConverterCulture = ConverterCulture,
                ConverterParameter = ConverterParameter,
                Mode = Mode,
                UpdateSourceTrigger = UpdateSourceTrigger,
            };

            // Only non-null source settings are copied, because a Binding accepts only one kind of
            // source.
            if (ElementName != null)
                binding.ElementName = ElementName;
            if (RelativeSource != null)
                binding.RelativeSource = RelativeSource;
            if (Source != null)
                binding.Source = Source;

            // The binding provides the expression that is applied to the target property.
            return binding.ProvideValue(serviceProvider);
        }
        #endregion
    }
}
