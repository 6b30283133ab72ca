/*
 * Renders one UpgraderResult as a standalone HTML page for the file being upgraded. TransformText
 * writes the head and file name, a note when the user canceled, then the error, warning and
 * information messages, followed by the upgraded, added, deleted and moved file lists, each
 * through AppendList. Every piece of text from the result passes through Encode before it reaches
 * the markup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Ranorex.Common.Types;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// Writes the HTML upgrade report of one <see cref="UpgraderResult"/>.
    /// </summary>
    internal sealed class UpgradeReportTemplate
    {
        private readonly UpgraderResult result;
        private readonly AbsoluteFilePath fileToUpgrade;

        public UpgradeReportTemplate(UpgraderResult result, AbsoluteFilePath fileToUpgrade)
        {
            this.result = result;
            this.fileToUpgrade = fileToUpgrade;
        }

        public string TransformText()
        {
            var sb = new StringBuilder();
            sb.AppendLine("<!DOCTYPE html>");
            sb.AppendLine("<html><head><meta charset=\"utf-8\"/>");
            sb.AppendLine("<title>Upgrade report - " + Encode(fileToUpgrade.File.Value) + "</title>");
            sb.AppendLine("<style>body{font-family:Segoe UI,Arial,sans-serif;font-size:10pt}h2{font-size:12pt}" +
                          ".error{color:#c00}.warning{color:#b60}.info{color:#333}</style>");
            sb.AppendLine("</head><body>");
            sb.AppendLine("<h1>Upgrade report</h1>");
            sb.AppendLine("<p>File: " + Encode(fileToUpgrade.Value) + "</p>");
            // The note only adds a line; the sections below are still written from whatever the
            // result holds.
            if (result.CanceledByUser)
                sb.AppendLine("<p>The upgrade was canceled by the user.</p>");

            AppendMessages(sb, "Errors", "error", result.Errors);
            AppendMessages(sb, "Warnings", "warning", result.Warnings);
            AppendMessages(sb, "Information", "info", result.Info);
            AppendList(sb, "Upgraded files", result.UpgradedFiles.Select(f => f.Value));
            AppendList(sb, "Added files", result.AddedFiles.Select(f => f.Value));
            AppendList(sb, "Deleted files", result.DeletedFiles.Select(f => f.Value));
            AppendList(sb, "Moved files", result.MovedFiles.Select(f => f.ToString()));

            sb.AppendLine("</body></html>");
            return sb.ToString();
        }

        private static void AppendMessages(StringBuilder sb, string title, string cssClass, IEnumerable<Message> messages)
        {
            AppendList(sb, title, messages.Select(m => m.ToFormattedMessage()), cssClass);
        }

        private static void AppendList(StringBuilder sb, string title, IEnumerable<string> items, string cssClass = null)
        {
            // The items are materialized once so the heading count and the written items come from
            // the same enumeration. For example, two errors give "Errors (2)" followed by two list
            // items, while an empty section writes nothing, not even its heading.
            var list = items.ToList();
            if (list.Count == 0)
                return;
            sb.AppendLine("<h2>" + Encode(title) + " (" + list.Count + ")</h2>");
            // The class name is written without encoding; callers pass only the fixed names error,
            // warning and info, which match the style rules in the head.
            sb.AppendLine(cssClass == null ? "<ul>" : "<ul class=\"" + cssClass + "\">");
            foreach (var item in list)
                sb.AppendLine("<li>" + Encode(item) + "</li>");
            sb.AppendLine("</ul>");
        }

        private static string Encode(string text)
        {
            // HtmlEncode escapes characters such as < and &, so paths and messages can't break the
            // markup; null becomes an empty string.
            return WebUtility.HtmlEncode(text ?? string.Empty);
        }
    }
}
