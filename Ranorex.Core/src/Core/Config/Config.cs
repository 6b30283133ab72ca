/*
 * Wraps reads and writes of named parameters on Configuration.Current so that exceptions are
 * logged as warnings instead of escaping. A failed read returns the caller's default, and a write
 * stores the value and then persists the user settings.
 */
namespace Ranorex.Core.Config
{
	using System;

	internal abstract class Config
	{
		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		protected static T GetConfigParameterSafe<T>(string paramName, T defaultValue)
		{
			try
			{
				return Configuration.Current.Get<T>(paramName);
			}
			catch (Exception ex)
			{
				Config.logger.Warn(ex, $"Failed to load value for config param '{paramName}'. " +
					$"Default value of '{defaultValue}' will be used.");
				return defaultValue;
			}
		}

		protected static void SaveConfigParamterSafe<T>(string paramName, T value)
		{
			try
			{
				Configuration.Current[paramName] = value;
				// Runs only after the assignment succeeds, so a failed assignment skips the save.
				Configuration.Current.SaveToUserSettings();
			}
			catch (Exception ex)
			{
				Config.logger.Warn(ex, "Failed to save value for config param '" + paramName + "'.");
			}
		}
	}
}
