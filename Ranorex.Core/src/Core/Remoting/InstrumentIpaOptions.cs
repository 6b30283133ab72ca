using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Ranorex.Core;
using Ranorex.Libs.Linq;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Remoting
{
    /// <summary>
    /// Options for instrumenting an iOS IPA package.
    /// </summary>
    [TypeConverter(typeof(InstrumentIpaOptionConverter))]
    public sealed class InstrumentIpaOptions : IExtendedOptions
    {
        private const string NodeName = "InstrumentationOptions";

        /// <summary>
        /// The path to the p12 key file (*.p12).
        /// </summary>
        [Browsable(false)]
        [Description("The path to the p12 key file (*.p12).")]
        public string KeyPath { get; set; } = string.Empty;

        /// <summary>
        /// The path to the embedded mobile provision file (*.mobileprovision).
        /// </summary>
        [Browsable(false)]
        [Description("The path to the embedded mobile provision file (*.mobileprovision).")]
        public string ProvisionPath { get; set; } = string.Empty;

        /// <summary>
        /// The password for the p12 key file.
        /// </summary>
        [Browsable(false)]
        [Description("The password for the p12 key file.")]
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// When set to true, the instrumentation process will happen.
        /// </summary>
        /// <remarks>Default is true</remarks>
        [Browsable(false)]
        public bool Instrument { get => !SkipInstrumentation; set => SkipInstrumentation = !value; }

        /// <summary>
        /// When set to true, the PList will be modified, so that the application terminates on suspend.
        /// </summary>
        [Browsable(false)]
        [Description("When set to true, the PList will be modified, so that the application terminates on suspend.")]
        public bool ExitOnSuspend { get; set; } = false;

        /// <summary>
        /// Timeout for the instrumentation process.
        /// </summary>
        [Browsable(false)]
        [Description("Timeout for the instrumentation process.")]
        public Duration Timeout { get; set; } = Duration.FromTimeSpan(TimeSpan.FromMinutes(3));

        /// <summary>
        /// When set to true, Ranorex will not perform default instrumentation process for the chosen IPA file, including signing of the IPA.
        /// This option may be useful for deploying any IPA.
        /// Default value for this option is false.
        /// </summary>
        [DisplayName("Skip instrumentation")]
        [Category("Instrumentation mode")]
        [Description("When set to true, Ranorex will not perform default instrumentation process for the chosen IPA file, including signing of the IPA. This option may be useful for deploying any IPA. Default value for this option is false.")]
        public bool SkipInstrumentation { get; set; } = false;

        /// <summary>
        /// When set to true, Ranorex will not perform deployment process. 
        /// It means that Ranorex will not attempt to upload the chosen IPA file to chosen endpoint. 
        /// It may be useful, if one wants to deploy the IPA using other device. By default it should be set to false.
        /// </summary>
        [DisplayName("Skip deployment")]
        [Category("Instrumentation mode")]
        [Description("When set to true, Ranorex will not perform deployment process. It means that Ranorex will not attempt to upload the chosen IPA file to chosen endpoint. It may be useful, if one wants to deploy the IPA using other device. By default it should be set to false.")]
        public bool SkipDeployment { get; set; } = false;

        /// <summary>
        /// When set to true, Ranorex will perform only changing the signature of the chosen IPA. By default it should be set to false.
        /// </summary>
        [DisplayName("Resign only")]
        [Category("Instrumentation mode")]
        [Description("When set to true, Ranorex will perform only changing the signature of the chosen IPA. By default it should be set to false.")]
        public bool ResignOnly { get; set; } = false;

        /// <summary>
        /// The path to optional entitlement customized file. Look for codesign entitlements file usage for more details.
        /// </summary>
        [DisplayName("Entitlements file")]
        [Category("Customization")]
        [Description("The path to optional entitlement customized file. Look for codesign entitlements file usage for more details.")]
        public string EntitlementsPath { get; set; } = string.Empty;


        /// <summary>
        /// The code directory version for the IPA.
        /// </summary>
        [Category("Customization")]
        [Description("Code Directory Version for IPA")]
        [DisplayName("CodeDirectoryVersion")]
        public CodeDirectoryVersion codeDirectoryVersion { get; set; }

        /// <summary>
        /// Get set maximum number of item list pickers items
        /// </summary>
        [DisplayName("PickerCapacity")]
        [Category("Custom Options")]
        [Description("set the maximum number of picker list items")]
        [PList("RxVuiPickerCapacity")]
        public int PickerCapacity { get; set; } = 100;

        /// <summary>
        /// Custom Ipa Location allows to customize the location from where agent will be calling
        /// </summary>
        [DisplayName("CustomInstrumentedIpaFileLocation")]
        [Category("Custom Options")]
        [Description("set custom path for instrumented IPA files")]
        [PList("RxVuiCustomInstrumentedIpaFileLocation")]
        public string CustomInstrumentedIpaFileLocation { get; set; } = string.Empty;

        /// <summary>
        /// Get set maximum number of Collection list items
        /// </summary>
        [DisplayName("CollectionCapacity")]
        [Category("Custom Options")]
        [Description("set the maximum number of Collection list items")]
        [PList("RxVuiCollectionCapacity")]
        public int CollectionCapacity { get; set; } = 100;


        internal static PropertyInfo[] ReflectedProperties => typeof(InstrumentIpaOptions)
                    .GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);

        /// <summary>
        /// Create InstrumentIpaOptions from Xml Node
        /// </summary>
        /// <param name="recordItemNode"></param>
        /// <returns></returns>
        public static InstrumentIpaOptions Create(XmlNode recordItemNode)
        {
            var options = new InstrumentIpaOptions();
            var optionsNode = recordItemNode.GetChildren(NodeName);
            if (optionsNode.Count > 0)
            {
                var node = optionsNode[0];
                foreach (var propInfo in ReflectedProperties)
                {
                    if (node.HasAttribute(propInfo.Name) && propInfo.CanWrite)
                    {
                        var val = node.Get<string>(propInfo.Name);
                        if (propInfo.PropertyType == typeof(Duration))
                        {
                            propInfo.SetValue(options, Duration.Parse(val), null);
                        }
                        else if (propInfo.PropertyType.IsEnum)
                        {
                            propInfo.SetValue(options, Enum.Parse(propInfo.PropertyType, val));
                        }
                        else
                        {
                            propInfo.SetValue(options, Convert.ChangeType(val, propInfo.PropertyType), null);
                        }
                    }
                }
            }
            return options;
        }

        /// <summary>
        /// Create Xml Node representation from InstrumentIpaOptions
        /// </summary>
        /// <returns></returns>
        public XmlNode CreateXmlNode()
        {
            var node = new XmlNode(NodeName);
            foreach (var propInfo in ReflectedProperties)
            {
                if (propInfo.CanWrite)
                {
                    var val = propInfo.GetValue(this, null);
                    if (val != null)
                    {
                        node.Set(propInfo.Name, val);
                    }
                }
            }
            return node;
        }

        /// <inheritdoc/>
        public Dictionary<string, object> AsDictionary()
        {
            var retVal = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var propInfo in ReflectedProperties)
            {
                if (propInfo.CanWrite)
                {
                    retVal.Add(propInfo.Name, propInfo.GetValue(this, null));
                }
            }
            return retVal;
        }

        internal string ToCommandLine()
        {
            var retVal = string.Empty;
            if (Instrument)
            {
                retVal += $" /{nameof(ExitOnSuspend).ToLower()}:{ExitOnSuspend}";
                retVal += " /keypath:" + KeyPath.QuoteIfNeeded();
                retVal += " /provisionpath:" + ProvisionPath.QuoteIfNeeded();
                retVal += " /password:" + Password.QuoteIfNeeded();
            }

            return retVal;
        }

        internal InstrumentIpaOptions Clone()
        {
            var options = new InstrumentIpaOptions();
            foreach (var propInfo in ReflectedProperties)
            {
                if (propInfo.CanWrite)
                {
                    propInfo.SetValue(options, propInfo.GetValue(this, null), null);
                }
            }
            return options;
        }
    }

    internal class InstrumentIpaOptionConverter: ExpandableObjectConverter
    {
        /// <inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type t)
        {
            return false;
        }
        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
            object value, Type destinationType)
        {
            return string.Empty;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
            object value, Attribute[] filter)
        {
            return TypeDescriptor.GetProperties(value, filter);
        }
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
    }
