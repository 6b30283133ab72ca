/*
 * Saves and loads Android (InstrumentApkOptions) and iOS (InstrumentIpaOptions) instrumentation
 * options in one of two stores, chosen on each call by whether SolutionSettings.File has a value.
 * With a value, options are XML-serialized into a CDATA node of the mobile plugin configuration;
 * without one, they go through UIConfig under a per-platform key. A Get reads back what the
 * matching Set wrote only while that choice is the same on both calls.
 */
using System;
using Ranorex.Common.Types;
using Ranorex.Core.Config;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.RecordItems;
using Ranorex.Core.Utils.Xml;
using Ranorex.Libs.Xml;
using Ranorex.Plugin.Mobile.JalvaLor;

namespace Ranorex.Controls.Instrumentation.Helpers
{
	/// <summary>
	/// Helper class for storing and reading instrumentation settings.
	/// Dynamically decides where to store depending if we are using solution or not.
	/// That's what <see cref="SolutionSettings.File"/> is for.
	/// </summary>
	internal static class InstrumentationSettingsHelper
	{
		public static void SetConfig(InstrumentApkOptions options)
		{
			if (SolutionSettings.File.HasValue)
			{
				var serializedOptions = StringXmlSerializer.Serialize(options);
				// The serialized text is wrapped in CDATA under a "data" node, and GetConfig reads
				// it back through InnerText.
				MobilePluginConfig.Android.AndroidInstrumentationSettings = new XmlNode("data").CreateCData(serializedOptions);
			}
			else
			{
				UIConfig.Instance.Save(Services.Mobile.AndroidInstrumentationService.AndroidAdvancedOptionsDialogSettings, options);
			}
		}

		public static InstrumentApkOptions GetConfig()
		{
			if (SolutionSettings.File.HasValue)
			{
				var optionsText = MobilePluginConfig.Android.AndroidInstrumentationSettings.InnerText;
				try
				{
					return StringXmlSerializer.Deserialize<InstrumentApkOptions>(optionsText);
				}
				catch (Exception)
				{
					return new InstrumentApkOptions();
				}
			}
			else
			{
				// Uses the same key as SetConfig, and passes a fresh options object to
				// UIConfig.Load as the default.
				return UIConfig.Instance.Load<InstrumentApkOptions>(Services.Mobile.AndroidInstrumentationService.AndroidAdvancedOptionsDialogSettings, new InstrumentApkOptions());
			}
		}

		public static void SetConfig(InstrumentIpaOptions options)
		{
			if (SolutionSettings.File.HasValue)
			{
				var serializedOptions = StringXmlSerializer.Serialize(options);
				MobilePluginConfig.Ios.InstrumentationSettings = new XmlNode("data").CreateCData(serializedOptions);
			}
			else
			{
				UIConfig.Instance.Save(Services.Mobile.IosPrerequisitesService.IosAdvancedOptionsDialogSettings, options);
			}
		}

		public static InstrumentIpaOptions GetIpaConfig()
		{
			if (SolutionSettings.File.HasValue)
			{
				var optionsText = MobilePluginConfig.Ios.InstrumentationSettings.InnerText;
				try
				{
					return StringXmlSerializer.Deserialize<InstrumentIpaOptions>(optionsText);
				}
				catch (Exception)
				{
					return new InstrumentIpaOptions();
				}
			}
			else
			{
				return UIConfig.Instance.Load<InstrumentIpaOptions>(Services.Mobile.IosPrerequisitesService.IosAdvancedOptionsDialogSettings, new InstrumentIpaOptions());
			}
		}

	}
}
