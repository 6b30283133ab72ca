/*
 * Holds one report log entry and renders it as an XML item element. The constructor interns the
 * category, message and meta-info values through the shared ActivityStack string table. It also
 * fixes the wall-clock time, with offsets from the enclosing container activity and from the
 * owner's current activity, and adds a loglvl meta entry. A nested printer, exposed through
 * IReportItemPrintable.Printable and used by ToXmlNode, writes the times, level, style, screenshot
 * names, message and metainfo, and writes nothing for runtime-only items. ScreenshotGuid has to be
 * set before SaveScreenshot, which fills in the screenshot file names printed as errimg and
 * errthumb.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Core.Testing;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
    using DateTime = System.DateTime;
    public class ReportItem: IReportItem, IReportItemPrintable, IReportItemInternal
    {
        private class XmlPrinterImpl: IXmlPrintable
        {
            private readonly ReportItem reportItem;

            public XmlPrinterImpl(ReportItem reportItem)
            {
                this.reportItem = reportItem;
            }

            #region IXmlPrintable Members

            public void PrintXml(XmlPrinter printer)
            {
                // Runtime-only items produce no XML at all, so they never appear in the written
                // report.
                if(reportItem.RuntimeOnly)
                {
                    return;
                }
                printer.TagOpen("item");

                // All three time views are always written; "time" repeats whichever one the item's
                // ReportTimeOption selects.
                printer.Attribute("timeRelativeToTestSuiteStartTime", reportItem.GetTime(ReportTimeOption.RelativeToTestSuiteStartTime))
                       .Attribute("timeRelativeToTestModuleStartTime", reportItem.GetTime(ReportTimeOption.RelativeToTestModuleStartTime))
                       .Attribute("timeWallClock", reportItem.GetTime(ReportTimeOption.WallClock))
                       .Attribute("time", reportItem.GetTime(reportItem.reportTimeOption))
                       .Attribute("level", reportItem.level.ToString())
                       .Attribute("category", reportItem.category);

                if(reportItem.CustomStyle != null)
                {
                    printer.Attribute("style", reportItem.CustomStyle);
                }

                // The thumbnail attribute is written only alongside the full screenshot name,
                // which SaveScreenshot or the internal setter provides.
                if(reportItem.screenshotFileName != null)
                {
                    printer.Attribute("errimg", reportItem.screenshotFileName)
                        .Attribute("errthumb", reportItem.screenshotThumbFileName);
                }

                // With escape unset, the message goes out as raw markup and is written unchanged
                // into the XML.
                printer.TagOpen("message")
                       .RawText(reportItem.escape ? TestReport.EscapeMessage(reportItem.message) : reportItem.message)
                       .TagClose();

                // Each meta entry becomes an attribute on one metainfo element, with null values
                // printed as empty strings. Because the constructor always adds loglvl, this
                // element appears unless entries were removed through MetaInfos.
                if(reportItem.metaInfos != null && reportItem.metaInfos.Count > 0)
                {
                    printer.TagOpen("metainfo");

                    foreach(var metaInfo in reportItem.metaInfos)
                    {
                        printer.Attribute(metaInfo.Key, metaInfo.Value ?? string.Empty);
                    }

                    printer.TagClose();
                }
                printer.TagClose();
            }

            #endregion
        }

        private readonly Ranorex.Core.Testing.ReportTimeOption reportTimeOption;
        private readonly TimeSpan timeRelativeToTestSuiteStartTime;
        private readonly TimeSpan timeRelativeToTestModuleStartTime;
        private readonly System.DateTime timeWallClock;
        private readonly XmlPrinterImpl xmlPrinterImpl;

        private readonly string category;
        private ReportLevel level;
        private readonly string message;
        private readonly bool escape;
        private readonly IDictionary<string, string> metaInfos;

        private string screenshotGuid;
        private string screenshotFileName;
        private string screenshotThumbFileName;

        #region constructors

        /// <summary>
        /// Uses the test report's root activity stack as the owner.
        /// </summary>
        public ReportItem(ReportLevel level, string category, string message, bool escape,
           System.Collections.Generic.IDictionary<string, string> metaInfos, bool runtimeOnly, Ranorex.Core.Testing.ReportTimeOption reportTimeOption)
           : this(level, category, message, escape, metaInfos, runtimeOnly, TestReport.RootActivityStack, reportTimeOption)
        {
        }

        public ReportItem(ReportLevel level, string category, string message, bool escape,
            IDictionary<string, string> metaInfosArg, bool runtimeOnly, ActivityStack owner, ReportTimeOption reportTimeOption)
        {
            xmlPrinterImpl = new XmlPrinterImpl(this);
            var stringTable = ActivityStack.StringTable;

            // Intern all strings here, at the center of all item creation. This way, no
            // preprocessing or postprocessing is required for report items, and most string
            // allocations will go away since they are used to create report items. Previously,
            // interning had to be done asynchronously in another thread. The
            // XmlLogger.DispatchRunnable passed the report item to an instance of the
            // task parallel library for every report item, in order to intern the strings that it
            // contained, before the report item was printed. This lead to a race condition where
            // report items were not always written in the same order in which they were created,
            // which lead is to inaccurate report printouts and ultimately locking.
            this.level = level;
            this.category = stringTable.Intern(category);
            this.message = stringTable.Intern(message);
            this.escape = escape;
            // InternMapValues returns a new dictionary even for a null argument, so the caller's
            // map is never modified and metaInfos is never null. Only the values are interned, not
            // the keys.
            metaInfos = stringTable.InternMapValues(metaInfosArg);

            RuntimeOnly = runtimeOnly;

            string inProgressDialog;
            if(metaInfos.TryGetValue(TechnologyLimitation.ShowInProgressDialogParameter, out inProgressDialog))
            {
                // bool.Parse accepts "true" or "false" in any casing and throws FormatException
                // for anything else; when the key is absent, the flag defaults to true.
                ShowInProgressDialog = bool.Parse(inProgressDialog);
            }
            else
            {
                ShowInProgressDialog = true;
            }

            this.reportTimeOption = reportTimeOption;
            // Suite-relative time is measured from the enclosing test suite, otherwise from an
            // iteration container, otherwise from the owner's current activity.
            Activity parent = GetParentContainerActivity(owner);

            timeWallClock = System.DateTime.Now;
            // For example, a begin time of 10:00:00.000 and a current time of 10:01:15.500 give
            // 75.5 seconds, which GetFormatedDuration prints as 01:15.500.
            timeRelativeToTestSuiteStartTime = new TimeSpan((timeWallClock).Ticks - parent.BeginTime.Ticks);
            timeRelativeToTestModuleStartTime = new TimeSpan((timeWallClock).Ticks - owner.CurrentActivity.BeginTime.Ticks);

            // Set after the copy, so the level is always among the printed meta entries and
            // replaces any loglvl the caller passed.
            metaInfos["loglvl"] = stringTable.Intern(level.ToString());
        }

        #endregion

        public string CustomStyle { get; set; }

        public ReportLevel Level
        {
            get { return level; }
        }
        public string Category
        {
            get { return category; }
        }
        public string Message
        {
            get { return message; }
        }
        public bool Escape
        {
            get { return escape; }
        }
        public IDictionary<string, string> MetaInfos
        {
            get { return metaInfos; }
        }

        public string ScreenshotGuid
        {
            get
            {
                return screenshotGuid;
            }
            internal set
            {
                screenshotGuid = value;
            }
        }

        public string ScreenshotThumbFileName
        {
            get
            {
                return screenshotThumbFileName;
            }
            internal set
            {
                screenshotThumbFileName = value;
            }
        }

        public string ScreenshotFileName
        {
            get
            {
                return screenshotFileName;
            }
            internal set
            {
                screenshotFileName = value;
            }
        }

        /// <summary>
        /// Gets or sets the ShowInProgressDialog flag
        /// </summary>
        public bool ShowInProgressDialog { get; set; }

        public bool RuntimeOnly { get; set; }

        public Ranorex.Libs.Xml.XmlNode ToXmlNode(XmlDoc doc)
        {
            return Activity.PrintToNodeHelper(doc, this);
        }

        IXmlPrintable IReportItemPrintable.Printable
        {
            get { return xmlPrinterImpl; }
        }

        /// <summary>
        /// Save the screenshot to disk.
        /// </summary>
        /// <param name="img">The image to save.</param>
        internal void SaveScreenshot(CompressedImage img)
        {
            if(img == null)
            {
                return;
            }

            // ScreenshotGuid must be set and at least eight characters long, or this throws. Its
            // first eight characters name both files, for example "_1a2b3c4d_trace.jpg" and
            // "_1a2b3c4d_trace_thumb.jpg".
            var guidPart = screenshotGuid.Substring(0, 8);
            var screenShotFile = "_" + guidPart + "_trace.jpg";
            var thumbFile = "_" + guidPart + "_trace_thumb.jpg";
            int screenshotCount = 1;

            // The screenshot and thumbnail names returned through the out parameters are the ones
            // the printer emits as errimg and errthumb.
            XmlLogger.SaveScreenshot(
                img.Image,
                TestReport.ThumbImageWidth,
                TestReport.ReportEnvironment,
                screenShotFile,
                thumbFile,
                false,
                ref screenshotCount,
                false,
                out screenshotFileName,
                out screenshotThumbFileName);
        }

        private static string GetFormatedDuration(TimeSpan trts)
        {
            // Whole minutes come from TotalMinutes, so a duration over an hour shows as, for
            // example, 125:03.250 rather than wrapping.
            return string.Format("{0:D02}:{1:D02}.{2:D03}", (int)System.Math.Floor(trts.TotalMinutes), trts.Seconds, trts.Milliseconds);
        }

        private static string GetFormatedTime(System.DateTime dateTime)
        {
            // Prints the time of day only, on a 24-hour clock, with no date or milliseconds.
            return string.Format("{0:D02}:{1:D02}:{2:D02}", dateTime.Hour, dateTime.Minute, dateTime.Second);
        }

        private static Activity GetParentContainerActivity(ActivityStack owner)
        {
            // In KeyWordExecuter the owner stack is the only test stack and does not have parent activities
            // So, apply this fix only in the TestReport.RootActivityStack
            Opt<TestSuiteActivity> optParentTestSuiteActivity
                = owner.CurrentActivity.GetActivity<TestSuiteActivity>(null, true);
            if(optParentTestSuiteActivity.HasValue)
            {
                return optParentTestSuiteActivity.Value;
            }

            Opt<TestEntryIterationContainerActivity> testEntryIterationContainerActivity
                = owner.CurrentActivity.GetActivity<TestEntryIterationContainerActivity>(null, true);
            if(testEntryIterationContainerActivity.HasValue)
            {
                return testEntryIterationContainerActivity.Value;
            }

            return owner.CurrentActivity;
        }
        private string GetTime(Ranorex.Core.Testing.ReportTimeOption reportTimeOption)
        {
            // Any option other than the two named here, RelativeToTestSuiteStartTime included,
            // falls through to suite-relative time.
            switch(reportTimeOption)
            {
                case ReportTimeOption.RelativeToTestModuleStartTime:
                    return GetFormatedDuration(timeRelativeToTestModuleStartTime);
                case ReportTimeOption.WallClock:
                    return GetFormatedTime(timeWallClock);
                default:
                    return GetFormatedDuration(timeRelativeToTestSuiteStartTime);
            }
        }
    }
}
