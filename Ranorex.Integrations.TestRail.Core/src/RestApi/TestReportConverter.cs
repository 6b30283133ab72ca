/*
 * Turns test results into request objects for the REST API, one result at a time or one aggregate
 * per grouping key. For an aggregate, results with status 2 are left out of both the duration and
 * the content. Their non-blank content is wrapped in a root element and run through an XSL
 * stylesheet. File placeholders are then cut from the text and returned as attachment paths. The
 * static video flag is read both by the stylesheet parameter and by the attachment search, so it
 * should be set before aggregating.
 */
namespace Ranorex.Integrations.TestRail.Core.RestApi
{
    using Ranorex.Common;
    using Ranorex.Common.Types;
    using Ranorex.Contracts.Integrations.Studio.Types;
    using Ranorex.Core;
    using Ranorex.Core.Reporting;
    using Ranorex.Core.Utils.Xml;
    using Ranorex.Integrations.TestRail.Core.Resources;
    using Ranorex.Integrations.TestRail.Core.RestApi.Model;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Xml.Xsl;

    /// <summary>
    /// Process-wide switch: when true, video placeholders become attachments and the stylesheet
    /// gets reportVideo = 1.
    /// </summary>
    static class ReportParameters
    {
        internal static bool ShouldUploadVideo { get; set; }
    }

    /// <summary>
    /// Static converter for building a result request from ATS results object.
    /// </summary>
    static class ResultFactory
    {
        /// <summary>
        /// Copies content and attachments as they are and maps the numeric status; any status other
        /// than 0, 1 or 2 throws NotSupportedException.
        /// </summary>
        internal static ResultRequest Create(IResult result, TestRailCaseId caseId)
        {
            // Durations under one second are raised to one, so 0.4 s is reported as "0h 0m 1s" and
            // 90 s as "0h 1m 30s".
            var timeSpan = GetValidMinTimespan(result.Duration);
            var elapsedTimeSpan = timeSpan.ToString(@"%h'h '%m'm '%s's'");
            var content = result.Content;
            var resultRequest = new ResultRequest
            {
                Elapsed = elapsedTimeSpan,
                Case_id = caseId.Value,
                Comment = content,
                Attachments = result.Attachments
            };
            
            switch (result.Status)
            {
                case 0:
                    resultRequest.Status_id = 1;
                    break;
                case 1:
                    resultRequest.Status_id = 5;
                    break;
                case 2:
                    resultRequest.Status_id = 3;
                    break;
                default:
                    throw new NotSupportedException($"No valid mapping for Status '{result.Status}'");
            }
            
            return resultRequest;
        }

        internal static AggregateResult CreateAggregate(IGrouping<SuperId, IResult> resultGrouping)
        {
            var results = resultGrouping.ToList();
            var passedChildren = results.Where(r => r.Status == 0);
            var failedChildren = results.Where(r => r.Status == 1);

            // Status 1 takes precedence over 0, and 0 over 2: children with statuses {0, 1, 2}
            // give 1, {0, 2} give 0, and {2, 2} give 2.
            var aggregatedResult = new AggregateResult
            {
                Id = resultGrouping.Key,
                Status = new int?(failedChildren.Any() ? 1 :
                             passedChildren.Any() ? 0 : 2),
            };
            SetDuration(results, aggregatedResult);

            var content = new StringBuilder();

            aggregatedResult.Header = content.ToString();
            aggregatedResult.TestCaseName = results.FirstOrDefault().TestCaseName;
            // The content gets a leading line break and stays empty when no child with status 0 or
            // 1 has non-blank content.
            AppendContent(content, results);

            var c = content.ToString();
            // Attachments are taken from the finished text, which also strips their placeholders
            // before the text is stored as Content.
            aggregatedResult.Attachments = FindAttachmentsAndRemovePlaceholders(ref c);
            aggregatedResult.Content = c;

            return aggregatedResult;
        }
        /// <summary>
        /// Only children with a status other than 2 are summed, then floored at one second: 0.3 s +
        /// 0.2 s gives 0.5 s, reported as 1 s, and all-2 groups also end at 1 s.
        /// </summary>
        static void SetDuration(List<IResult> results, AggregateResult res)
        {
            foreach (var current in results.Where(r => r.Status != 2))
            {
                res.Duration = TimeSpan.FromTicks(res.Duration.Ticks + current.Duration.Ticks);
            }

            res.Duration = GetValidMinTimespan(res.Duration);
        }

        static void AppendContent(StringBuilder sb, List<IResult> results)
        {
            var forReport = new StringBuilder();

            foreach (var current in results.Where(r => r.Status != 2))
            {
                if (!string.IsNullOrWhiteSpace(current.Content))
                {
                    forReport.AppendLine(current.Content);
                }
            }

            // With nothing collected, the XSL transform is skipped, which avoids loading an empty
            // report.
            if (forReport.Length < 1) return;
            sb.AppendLine().Append(TransformContent(forReport.ToString()));
        }

        static List<FilePath> FindAttachmentsAndRemovePlaceholders(ref string content)
        {
            var attachments = new List<FilePath>();
            attachments.AddRange(FindImageFilesAndRemovePlaceholders(ref content));
            if (ReportParameters.ShouldUploadVideo)
            {
                attachments.AddRange(FindVideoFilesAndRemovePlaceholders(ref content));
            }

            return attachments;
        }

        /// <summary>
        /// The lookarounds keep the markers out of the match, so "{{{[ImageFile]shot.png}}}" yields
        /// shot.png under the report file directory. The placeholder is removed by Replace, which
        /// strips every identical copy. The match collection still comes from the original string,
        /// so later matches are unaffected.
        /// </summary>
        static List<FilePath> FindImageFilesAndRemovePlaceholders(ref string content)
        {
            var foundFiles = new List<FilePath>();

            const string startPattern = "{{{[ImageFile]";
            const string endPattern = "}}}";
            
            var fileExpression = new Regex(string.Format("(?<={0})(.+?)(?={1})", Regex.Escape(startPattern), Regex.Escape(endPattern)));

            foreach (Match fileMatch in fileExpression.Matches(content))
            {
                var fullPath = Path.Combine(TestReport.ReportEnvironment.ReportFileDirectory, fileMatch.Value);
                
                foundFiles.Add(FilePath.FromString(fullPath));
                content = content.Replace(string.Format("{0}{1}{2}", startPattern, fileMatch, endPattern), "");
            }

            return foundFiles;
        }

        /// <summary>
        /// Works the same way as the image search but for the video marker, and it runs only when
        /// the video flag is set.
        /// </summary>
        static List<FilePath> FindVideoFilesAndRemovePlaceholders(ref string content)
        {
            var foundFiles = new List<FilePath>();

            const string startPattern = "{{{[VideoFile]";   
            const string endPattern = "}}}";
            
            var fileExpression = new Regex(string.Format("(?<={0})(.+?)(?={1})", Regex.Escape(startPattern), Regex.Escape(endPattern)));

            foreach (Match fileMatch in fileExpression.Matches(content))
            {
                var fullPath = Path.Combine(TestReport.ReportEnvironment.ReportFileDirectory, fileMatch.Value);

                foundFiles.Add(FilePath.FromString(fullPath));
                content = content.Replace(string.Format("{0}{1}{2}", startPattern, fileMatch, endPattern), "");
            }

            return foundFiles;
        }

        /// <summary>
        /// Each content piece must be well-formed XML, or LoadXml throws an XmlException. The
        /// wrapper gives several top-level fragments a single root. The stylesheet is loaded from
        /// the resource again on every call.
        /// </summary>
        static string TransformContent(string content)
        {
            var doc = new XmlDocument();
            // add <report> element to make it a valid XML document.
            doc.LoadXml("<report>" + content + "</report>");

            using (var xslWriter = new StringReader(TestRailIntegrationResources.TestRailReportXsl))
            using (var reader = XmlReader.Create(xslWriter))
            {
                var xslt = new XslCompiledTransform();
                xslt.Load(reader);
                var xslParams = new XsltArgumentList();
                xslParams.AddParam("reportVideo",string.Empty,ReportParameters.ShouldUploadVideo ? 1 : 0);
                return  XslTransformationHelpers.ApplyTransformation(doc, xslt,xslParams);
            }
        }

        /// <summary>
        /// Keeps values of one second or more as they are and raises anything smaller, including
        /// zero and negatives, to exactly one second.
        /// </summary>
        static TimeSpan GetValidMinTimespan(TimeSpan timeSpan)
        {
            return TimeSpan.FromSeconds(Math.Max(1, timeSpan.TotalSeconds));
        }

    }
}
