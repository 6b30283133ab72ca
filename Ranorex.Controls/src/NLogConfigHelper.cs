/*
 * Builds two property descriptors in a Tracing category that read and write the level and file
 * name of the ranorex-logfile rule, so these runtime NLog settings can be shown as properties.
 */
using System.Collections.Generic;
using System.ComponentModel;
using NLog;
using Ranorex.Core;

namespace Ranorex.Controls
{
    /// <summary>
    /// Helper class for accessing runtime NLog settings contained in ranorex-logfile
    /// </summary>
    internal class NLogConfigHelper
    {
        private const string FileNamePropertyName = "Log file name";

        /// <summary>
        /// Loads the NLog configuration and exposes them as "Tracing" property category
        /// </summary>
        internal static List<PropertyDescriptor> GetNLogProperties(object wrapper)
        {
            var properties = new List<PropertyDescriptor>();
            // Any exception is swallowed. Both Add calls come after every LoggerFactory call, so
            // the result is either empty or holds both descriptors.
            try
            {
                var fileRule = LoggerFactory.GetRanorexFileRule();
                // Without a file rule there is nothing to expose, so the empty list is returned.
                if (fileRule == null) return properties;
                // The getter reports LogLevel.Off when LevelFromRule yields null. Text is parsed
                // with LogLevel.FromString, and AllLevels is passed as the set of level values.
                var levelDescriptor = new SimplePropertyDescriptor<LogLevel>(
                    wrapper, "Tracing", "Log level",
                    "The current NLog log level. Value is not persisted.",
                    () => LoggerFactory.LevelFromRule(fileRule) ?? LogLevel.Off,
                    v => LoggerFactory.SetRuleFromLevel(fileRule, v),
                    LogLevel.FromString,
                    LoggerFactory.AllLevels);
                // The parser returns the string unchanged. The trailing NLog layout strings take
                // the position the level list took above, as candidate file names.
                var fileDescriptor = new SimplePropertyDescriptor<string>(
                    wrapper, "Tracing", FileNamePropertyName,
                    "The current NLog 'ranorex-logfile' target file name. Value is not persisted.",
                    () => LoggerFactory.FileFromRule(fileRule),
                    v => LoggerFactory.SetRuleFromFileName(fileRule, v),
                    s => s,
                    "${specialfolder:folder=MyDocuments}\\Ranorex\\Logs\\${processname}.log",
                    "${specialfolder:folder=MyDocuments}\\${processname}.log",
                    "${specialfolder:folder=Desktop}\\${processname}.log",
                    "${processname}.log");
                properties.Add(levelDescriptor);
                properties.Add(fileDescriptor);
            }
            catch (System.Exception)
            {
            }
            return properties;
        }
    }
}
