/*
 * Streams a test suite XML file and returns its run configurations. Each testconfiguration element
 * becomes a RunConfigInfo from its name attribute. An entry is flagged as default when its name
 * equals the default attribute of the last testconfigurations element read. A missing file yields
 * an empty list.
 */
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Infrastructure;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Ranorex.Dex.Client.Panel.Logic.Environment
{
    public sealed class RunConfigReader : IRunConfigReader
    {
        public RunConfigReader(
                    AbsoluteFilePath testSuiteFile,
                    IFileSystemService io)
        {
            this.io = io.CheckNotNull(nameof(io));
            this.file = testSuiteFile;
        }

        /// <summary>
        /// A failure while handling one node is logged and reading continues. A failure inside
        /// XmlTextReader.Read itself, such as malformed XML, is not caught here; it leaves the
        /// method after the finally block closes the reader.
        /// </summary>
        public List<RunConfigInfo> Read()
        {
            var result = new List<RunConfigInfo>();

            XmlTextReader r = null;
            try
            {
                if (!io.File.Exists(file))
                {
                    return result;
                }

                r = new XmlTextReader(file.Value);
                // With no resolver set, external entities and DTDs referenced by the file are not
                // fetched.
                r.XmlResolver = null;
                while (r.Read())
                {
                    try
                    {
                        ReadNode(result, r);
                    }
                    catch (Exception ex)
                    {
                        RanorexLog.BackgroundTasks.Failed(ex, nameof(RunConfigReader) + ":" + nameof(RunConfigReader));
                    }
                }
            }
            finally
            {
                if (r != null) r.Close();
            }

            return result;
        }

        /// <summary>
        /// Order matters: the default name is captured from the testconfigurations start tag, which
        /// comes before its children. Example: default="Smoke" with children Smoke and Full flags
        /// Smoke as default and Full as not.
        /// </summary>
        private void ReadNode(List<RunConfigInfo> result, XmlTextReader reader)
        {
            if (reader.NodeType == XmlNodeType.Element &&
                reader.Name == testSuiteXmlRunConfigNodeName)
            {
                var info = RunConfigInfo.FromString(
                                reader.GetAttribute(testSuiteXmlRunConfigAttribute));

                info.IsDefault = info.Name == defaultRunConfig;
                result.Add(info);
            }

            if (reader.NodeType == XmlNodeType.Element &&
                reader.Name == testSuiteXmlRunConfigsNodeName)
            {
                defaultRunConfig = reader.GetAttribute(testSuiteXmlRunDefaultNameAttribute);
            }
        }

        private const string testSuiteXmlRunConfigNodeName = "testconfiguration";
        private const string testSuiteXmlRunConfigsNodeName = "testconfigurations";
        private const string testSuiteXmlRunConfigAttribute = "name";
        private const string testSuiteXmlRunDefaultNameAttribute = "default";

        /// <summary>
        /// Empty until a testconfigurations element is seen. Because it is kept on the instance, a
        /// later Read call starts with the value from the previous call.
        /// </summary>
        private string defaultRunConfig = string.Empty;

        private readonly AbsoluteFilePath file;
        private readonly IFileSystemService io;
    }
}
