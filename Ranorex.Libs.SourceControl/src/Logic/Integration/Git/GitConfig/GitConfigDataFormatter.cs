/*
 * Turns parsed ini data back into git config text. Each section gets its comments and header, then
 * its keys as tab-indented "name = value" lines, with each comment prefixed by '#' at the same
 * indent as the line it precedes.
 */
using System;
using System.Text;
using IniParser.Model;
using IniParser.Model.Configuration;
using IniParser.Model.Formatting;

namespace Ranorex.Libs.SourceControl.Logic.Integration.Git.GitConfig
{
    /// <summary>
    /// Writes ini data in the layout git uses for its config files: tab-indented keys and '#' comments.
    /// </summary>
    internal sealed class GitConfigDataFormatter : IIniDataFormatter
    {
        public IniParserConfiguration Configuration { get; set; } = new IniParserConfiguration();

        public string IniDataToString(IniData iniData)
        {
            // Only sections are walked, so nothing outside a section header reaches the output.
            var builder = new StringBuilder();
            foreach (var section in iniData.Sections)
            {
                AppendComments(builder, section.Comments, string.Empty);
                builder.Append('[').Append(section.SectionName).Append(']').Append(Environment.NewLine);
                foreach (var key in section.Keys)
                {
                    AppendComments(builder, key.Comments, "\t");
                    // For example, key driver with value x becomes a tab, "driver = x" and a
                    // newline; values are written verbatim without quoting or escaping.
                    builder.Append('\t').Append(key.KeyName).Append(" = ").Append(key.Value).Append(Environment.NewLine);
                }
            }

            return builder.ToString();
        }

        private static void AppendComments(StringBuilder builder, System.Collections.Generic.List<string> comments, string indent)
        {
            foreach (var comment in comments)
            {
                builder.Append(indent).Append('#').Append(comment).Append(Environment.NewLine);
            }
        }
    }
}
