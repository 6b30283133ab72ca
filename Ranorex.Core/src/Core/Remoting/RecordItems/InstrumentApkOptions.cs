using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text;
using Ranorex.Core.CmdLine;
using Ranorex.Core.Config;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Remoting.RecordItems
{
	/// <summary>
	///A class containing the properties of the options used in pre-instrumenting multiple Android APKs
	/// using a command line tool to allow testing.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof (InstrumentApkOptionConverter))]
	public sealed class InstrumentApkOptions : IExtendedOptions
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public InstrumentApkOptions()
		{
			TreeSimplification = true;
			FullImageComparison = false;
			ExtractNativeLibs = false;
			SetTestOnlyFalse = true;
			KeyAlias = String.Empty;
			KeyPass = String.Empty;
			KeyStore = String.Empty;
			KeyStorePass = String.Empty;
			JdkBinPath = String.Empty;
			EnableWebTesting = true;
			RIdClass = String.Empty;
            AvoidResourcesDecompiling = true;
            TryFixResourceFiles = false;
            StaticInstrumentation = false;
            MultidexApplication = false;
            RedistributedSmali = false;
            DebugInformation = false;
            InstrumentationFlags = string.Empty;
            AutoSettingsAdjustment = true;
            SkipInstrumentation = false;
            SkipDeployment = false;
            ResignOnly = false;
            RemoveSharedUserMaxSdkVersion = false;
        }

        /// <summary>
        /// Gets/Sets whether the tool should automatically retry instrumentation with different options
        /// in case of issues during instrumentation.
        /// </summary>
        [DisplayName("Auto-detect")]
        [Category("Instrumentation options")]
        [Description("When set to true (default), does automatically adjust instrumentation settings and re-run instrumentation process up to 4 times.")]
        public bool AutoSettingsAdjustment { get; set; }

        /// <summary>
        /// Gets/Sets whether the tool should not attempt run apktool to decompile the resources.
        /// </summary>
        [DisplayName("Avoid resources decompiling")]
        [Category("Instrumentation options")]
        [Description("When set to true (default), does not decompile and recompile the app resources.")]
        public bool AvoidResourcesDecompiling { get; set; }

        /// <summary>
        /// Gets/Sets whether the tool should try to fix paths in resource files.
        /// </summary>
        [DisplayName("Try fix resource files")]
        [Category("Instrumentation options")]
        [Description("When set to true, tries to fix paths in resource files. For this option to take effect, option 'Avoid resources decompiling' must be set to false, and 'Other instrumentation flags' must contain -aapt2 flag.")]
        public bool TryFixResourceFiles { get; set; }

        /// <summary>
        /// Gets/Sets whether the tool should remove the sharedUserMaxSdkVersion attribute from AndroidManifest.xml.
        /// </summary>
        [DisplayName("Remove shared user attribute")]
        [Category("AndroidManifest.xml addons")]
        [Description("When set to true, removes sharedUserMaxSdkVersion attribute in AndroidMAnifest.xml (This attribute is introduced in API Level 33 which is not supported currently by Ranorex)")]
        public bool RemoveSharedUserMaxSdkVersion { get; set; }

        /// <summary>
        /// Gets/Sets whether the tool should use an experimental static insrumentation algorothm.
        /// </summary>
        [DisplayName("Static instrumentation")]
        [Category("Instrumentation options")]
        [Description("When set to true, instruments the app using an experimental algorithm based on adding static code.")]
        public bool StaticInstrumentation { get; set; }

        /// <summary>
        /// Gets/Sets whether the tool should use a dedicated insstrumentation algorothm for multidex apps.
        /// </summary>
        [DisplayName("Multidex application")]
        [Category("Instrumentation options")]
        [Description("When set to true, uses a dedicated instrumentation approach for multidex apps.")]
        public bool MultidexApplication { get; set; }

        /// <summary>
        /// Gets/Sets whether the tool should redistribute some dex code to a secondary
        /// dex file to avoid the conflicts between newly added and existing smali code.
        /// </summary>
        [DisplayName("Redistribute smali")]
        [Category("Instrumentation options")]
        [Description("When set to true, adds an additional dex file to the instrumented app that contains 20% of the files from the existing dex packages.")]
        public bool RedistributedSmali { get; set; }

        /// <summary>
        /// Gets/Sets whether the tool should log additional infomration during instrumentation.
        /// </summary>
        [DisplayName("Debug information")]
        [Category("Instrumentation options")]
        [Description("When set to true, adds additional information to the instrumentation log file. Useful for troubleshooting instrumentation issues.")]
        public bool DebugInformation { get; set; }

        /// <summary>
        /// Other supported instrumentation flags.
        /// </summary>
        [DisplayName("Other instrumentation flags")]
        [Category("Instrumentation options")]
        [Description("Additional flags to modify instrumentation behavior. Useful for troubleshooting instrumentation issues.")]
        public string InstrumentationFlags { get; set; }

        /// <summary>
        ///The enableWebTessting flag for testing of mobile websites on Android
        /// Default value is true.
        /// </summary>
        [Description("When set to true (default), shows DOM content of WebViews in the UI element tree in Ranorex Spy. Has a significant performance impact. (More information at https://help.example/latest/android-testing/testing-of-mobile-websites-on-android).")]
        [Category("AndroidManifest.xml addons")]
        [DisplayName("Enable web testing")]
        public bool EnableWebTesting { get; set; }

        /// <summary>
        ///The treesimplification flag for Android testing
        /// Default value is true.
        /// </summary>
        [Description(
            "When set to false, no postprocessing of the UI element tree takes place. This means a more complex element tree is displayed in Ranorex Spy, which may be useful for automating third-party Android controls. (More information: https://help.example/latest/android-testing#AndroidTesting-FICandtreesimplification)")
        ]
        [Category("AndroidManifest.xml addons")]
        [DisplayName("Tree simplification")]
        public bool TreeSimplification { get; set; }

        /// <summary>
        ///The fullimagecomparison flag for Android testing
        /// Default value is false.
        /// </summary>
        [DisplayName("Full image comparison")]
        [Category("AndroidManifest.xml addons")]
        [Description(
            "When set to true, uses a more robust image comparison mechanism to determine resource IDs for images. Decreases startup performance. (More information: https://help.example/latest/android-testing#AndroidTesting-FICandtreesimplification)"
            )]
        public bool FullImageComparison { get; set; }

        /// <summary>
        /// Gets/Sets whether the tool should change the extractNativeLibs attribute to true
        /// in AndroidMainfest.xml 
        /// </summary>
        [DisplayName("Change extractNativeLibs attribute to true")]
        [Category("AndroidManifest.xml addons")]
        [Description("When set to true, Ranorex will change the extractNativeLibs attribute to true if it is defined in AndroidManifest.xml.")]
        public bool ExtractNativeLibs { get; set; }

        /// <summary>
        /// Gets/Sets whether the tool should change the testOnly attribute to false
        /// in AndroidMainfest.xml 
        /// </summary>
        [DisplayName("Change testOnly attribute to false")]
        [Category("AndroidManifest.xml addons")]
        [Description("When set to true, Ranorex will set the testOnly attribute to false if it is defined in AndroidManifest.xml.")]
        public bool SetTestOnlyFalse { get; set; }

        /// <summary>
        /// Explicitly set the package name of the R class containing the resource Ids
        /// </summary>
        [Description(
            "Allows you to specify a custom class name for locating resource IDs (e.g. com.ranorex.demo.R). By default, Ranorex Studio will search for IDs in <manifestpackage>.R"
            )]
        [Category("AndroidManifest.xml addons")]
        [DisplayName("Custom R.id package name")]
        public string RIdClass { get; set; }

        /// Gets/Sets the path to the keystore that jarsigner is to use for signing the APK.
        /// <inheritdoc/>
        /// <remarks>
        /// <para>Note: For custom signing, the options Key store, Keystore alias, Keystore password, Key password and JDK bin path must all be set.
        /// </para>
        /// </remarks>
        [DisplayName("Keystore")]
        [Category("Signing APK")]
        [Description(
            "Location (full path) of the keystore used for jarsigner. Note: For custom signing, the options Key store, Keystore alias, Keystore password, Key password and JDK bin path must all be set.")]
        public string KeyStore { get; set; }

        /// Gets/Sets the alias of the keystore entity that jarsigner is to use for signing the APK.
        /// <inheritdoc/>
        /// <remarks>
        /// <para>Note: For custom signing Key store, Keystore alias, Keystore password, Key password and JDK bin path has to be set.
        /// </para>
        /// </remarks>
        [DisplayName("Key alias")]
        [Category("Signing APK")]
        [Description(
            "Alias of the keystore entity used for jarsigner. Note: For custom signing Key store, Keystore alias, Keystore password, Key password and JDK bin path has to be set.")]
        public string KeyAlias { get; set; }

        /// <summary>
        ///Defines the path to the JDK bin folder for the signing
        /// </summary>
        /// <inheritdoc/>
        /// <remarks>
        /// <para>Note: For custom signing, the options Key store, Keystore alias, Keystore password, Key password and JDK bin path must all be set.
        /// </para>
        /// </remarks>
        [DisplayName("JDK bin path")]
        [Category("Signing APK")]
        [Description("Full path to your current JDK installation bin folder. Note: For custom signing, the options Key store, Keystore alias, Keystore password, Key password and JDK bin path must all be set.")]
        public string JdkBinPath { get; set; }

        /// <summary>
        /// Gets/Sets the password of the keystore that jarsigner is to use for signing the APK.
        /// </summary>
        /// <inheritdoc/>
        /// <remarks>
        /// <para>Note: For custom signing, the options Key store, Keystore alias, Keystore password, Key password and JDK bin path must all be set.
        /// </para>
        /// <para>
        /// <em>Security warning</em>: The password is stored in plain text.Do NOT use production certificates.
        /// </para>
        /// </remarks>
        [DisplayName("Keystore password")]
        [Category("Signing APK")]
        [Description(
            "Password of the keystore used for jarsigner. Note: For custom signing, the options Key store, Keystore alias, Keystore password, Key password and JDK bin path must all be set. Security warning: The password is stored in plain text.Do NOT use production certificates.")]
        public string KeyStorePass { get; set; }

        /// <summary>
        /// Gets/Sets the password of the key that jarsigner is to use for signing the APK.
        /// </summary>
        /// <inheritdoc/>
        /// <remarks>
        /// <para>Note: For custom signing, the options Key store, Keystore alias, Keystore password, Key password and JDK bin path must all be set.
        /// </para>
        /// <para>
        /// <em>Security warning</em>: The password is stored in plain text.Do NOT use production certificates.
        /// </para>
        /// </remarks>
        [DisplayName("Key password")]
        [Category("Signing APK")]
        [Description(
            "Password of the key used for jarsigner. Note: For custom signing, the options Key store, Keystore alias, Keystore password, Key password and JDK bin path must all be set. Security warning: The password is stored in plain text.Do NOT use production certificates.")]
        public string KeyPass { get; set; }

        /// <summary>
        /// Defines whether Ranorex should skip the default instrumentation of the apk file, including signing.
        /// </summary>
        /// <inheritdoc/>
        [DisplayName("Skip instrumentation")]
        [Category("Instrumentation mode")]
        [Description("When set to true, Ranorex will not perform default instrumentation process for the chosen apk file, including signing of the apk. This option may be useful for deploying any apk. Default value for this option is false.")]
        public bool SkipInstrumentation { get; set; }

        /// <summary>
        /// Defines whether the upload part of deployment shall be skipped.
        /// </summary>
        /// <inheritdoc/>
        [DisplayName("Skip deployment")]
        [Category("Instrumentation mode")]
        [Description("When set to true, Ranorex will not perform deployment process. It means that Ranorex will not attempt to upload the chosen IPA file to chosen endpoint. It may be useful, if one wants to deploy the IPA using other device. By default it should be set to false.")]
        public bool SkipDeployment { get; set; }

        /// <summary>
        /// Defines whether the Ranorex should resign your apk file. It means that the apk you are providing 
        /// shouldn't be instrumented by Ranorex but signed.
        /// </summary>
        /// <inheritdoc/>
        [DisplayName("Resign only")]
        [Category("Instrumentation mode")]
        [Description("When set to true, Ranorex will perform only changing the signature of the chosen apk file. By default it should be set to false.")]
        public bool ResignOnly { get; set; }

        /// <summary>
        /// Determines if the custom signing is to be done according to default settings.
        /// </summary>
        [Browsable(false)]
        public bool DoCustomSigning
        {
            get
            {
                return (KeyPass != String.Empty) &&
                       (KeyStorePass != String.Empty) &&
                       (KeyStore != String.Empty) &&
                       (KeyAlias != String.Empty) &&
                       (JdkBinPath != String.Empty);
            }
        }

        internal static PropertyInfo[] ReflectedProperties
        {
            get { return ReflectionUtil.GetProperties(typeof(InstrumentApkOptions), false); }
        }

        static string NodeName
        {
            get { return typeof(InstrumentApkOptions).Name; }
        }

        ///<summary>
        /// Returns the options as dictionary.
        ///</summary>
        public Dictionary<string, string> GetOptionsForAndroidManifest()
        {
            Dictionary<string, string> options = new Dictionary<string, string>
                                                 {
                                                     {"TreeSimplification", TreeSimplification.ToString()},
                                                     {"FullImageComparison", FullImageComparison.ToString()},
                                                     {"EnableWebTesting", EnableWebTesting.ToString()}
                                                 };

            if (RIdClass != null && RIdClass.Trim().Length > 0)
                options.Add("RIdClass", RIdClass);
            return options;
        }

        ///<summary>
        /// Returns the options as dictionary.
        ///</summary>
        public Dictionary<string, object> AsDictionary()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach (var propertyInfo in InstrumentApkOptions.ReflectedProperties)
                if (propertyInfo.CanWrite)
                    result.Add(propertyInfo.Name, propertyInfo.GetValue(this, null));
            return result;
        }

        internal static InstrumentApkOptions FromCommandLine(Dictionary<string, string> commandLine)
        {
            var result = new InstrumentApkOptions();
            foreach (var propertyInfo in InstrumentApkOptions.ReflectedProperties)
            {
                string val;
                if(!commandLine.TryGetValue(propertyInfo.Name, out val)) continue;

                if (!propertyInfo.CanWrite) continue;

                propertyInfo.SetValue(result, Convert.ChangeType(val, propertyInfo.PropertyType), null);
            }

            return result;
        }

        internal static InstrumentApkOptions Create(XmlNode recordItemNode)
        {
            var ret = new InstrumentApkOptions();
            var children = recordItemNode.GetChildren(NodeName);

            if (children.Count > 0)
            {
                XmlNode child = children[0];
                foreach (var prop in ReflectedProperties)
                {
                    if (child.HasAttribute(prop.Name) == false) continue;

                    if (prop.CanWrite)
                    {
                        var value = child.Get<string>(prop.Name);
                        prop.SetValue(ret, Convert.ChangeType(value, prop.PropertyType), null);
                    }
                }
            }

            return ret;
        }

        internal string ToCommandLineOptions()
        {
            StringBuilder commandLine = new StringBuilder(128);
            foreach (var prop in ReflectedProperties)
            {
                if (prop.CanWrite == false) continue;

                object val = prop.GetValue(this, null);
                if (val == null) continue;

                commandLine.Append(" /" + prop.Name + ":\"" + val + "\"");
            }

            return commandLine.ToString();
        }

        internal XmlNode CreateXmlNode()
        {
            XmlNode node = new XmlNode(NodeName);

            foreach (var prop in ReflectedProperties)
            {
                if (prop.CanWrite == false) continue;

                object val = prop.GetValue(this, null);
                if (val == null) continue;

                node.Set(prop.Name, val);
            }

            return node;
        }

        internal InstrumentApkOptions Clone()
        {
            var ret = new InstrumentApkOptions();
            foreach (var prop in ReflectedProperties)
            {
                if (prop.CanWrite == false) continue;
                prop.SetValue(ret, prop.GetValue(this, null), null);
            }

            return ret;
        }
	}

	/// <summary>
	/// Shows the instrumentation options as an expandable entry in property grids.
	/// </summary>
	internal class InstrumentApkOptionConverter : ExpandableObjectConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return String.Empty;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(value, attributes);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
