/*
 * Registers the SAP row offset option with the core configuration and exposes it as a typed static
 * property.
 */
using System.Collections.Generic;
using Ranorex.Core;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin
{
	/// <summary>
	/// The SAP plugin configuration.
	/// </summary>
	public static class SapConfiguration
	{
		/// <summary>
		/// This key links the property accessors to the registered parameter, so both must use the
		/// same string.
		/// </summary>
		internal const string sapRowOffsetID = "plugins.sap.enablesaprowoffset";

		/// <summary>
		/// The parameters.
		/// </summary>
		internal static IEnumerable<CustomConfigurationParam> Parameters { get { return SapParameters; } }

		/// <summary>
		/// Enable SAP Row Offset.
		/// </summary>
		public static bool SapRowOffSet
		{
			// Reads and writes go straight to Configuration.Current, so the property holds no
			// state of its own.
			get { return Configuration.Current.Get<bool>(sapRowOffsetID); }
			set { Configuration.Current[sapRowOffsetID] = value; }
		}

		/// <summary>
		/// A single parameter in the SAP category; its visibility filter returns true for every
		/// name and value.
		/// </summary>
		static readonly IList<CustomConfigurationParam> SapParameters = new[]
		{
			new CustomConfigurationParam(sapRowOffsetID,
			                             "Enable SAP Row Offset",
			                             "SAP",
			                             "Enable row offset for SAP elements.", false) { VisibilityFilter = (name, value) => true }
		};
	}
}
