/*
 * Forms the tree of report activities. Each activity keeps an ordered list of children that mixes
 * plain report items and child activities, along with custom properties, begin and end times and a
 * status. Begin and End time the activity. CalculateTotalErrorAndWarningCount recursively
 * refreshes the stored counters, and the printer only reads those stored values, so they match the
 * last recalculation. XmlPrinterImpl writes one activity element with its attributes and then
 * prints the children recursively. PrintToNodeHelper turns that printed text into a node attached
 * to an XmlDoc. Parent links serve GetActivity and PathName, while Traverse walks downwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
    using DateTime = System.DateTime;
    /// <summary>
    /// Base of all report activities (test suite, test case, module, iteration, ...). An activity
    /// holds its report items and child activities and prints itself into the report data file.
    /// </summary>
    public abstract class Activity : IActivityReportItem, IReportItemPrintable
    {
        /// <summary>
        /// Keeps insertion order. Printing, traversal and PopActivity all depend on this order.
        /// </summary>
        private readonly List<IReportItem> children = new List<IReportItem>();
        /// <summary>
        /// Each key is printed as an attribute name of the activity element.
        /// </summary>
        private readonly Dictionary<string, string> customProperties = new Dictionary<string, string>();
        private readonly XmlPrinterImpl printable;

        /// <summary>
        /// A null timeout becomes Duration.Zero, which HasTimedOut treats as having no timeout. The
        /// begin time set here is replaced whenever Begin is called.
        /// </summary>
        protected Activity(Duration timeout)
        {
            Timeout = timeout ?? Duration.Zero;
            BeginTime = DateTime.Now;
            Status = ActivityStatus.Pending;
            printable = new XmlPrinterImpl(this);
        }

        public virtual DateTime BeginTime { get; private set; }
        public DateTime? EndTime { get; private set; }

        public IList<IReportItem> Children
        {
            get { return children; }
        }

        public IDictionary<string, string> CustomProperties
        {
            get { return customProperties; }
        }

        public abstract string DetailMessage { get; }

        /// <summary>
        /// An activity that has not ended is measured up to now. For example, a begin time of
        /// 10:00:00 read at 10:00:02.5 gives 2500 ms.
        /// </summary>
        public Duration ElapsedTime
        {
            get { return Duration.FromTimeSpan((EndTime ?? DateTime.Now) - BeginTime); }
        }

        public string ErrorMessage { get; set; }

        public bool HasTimedOut
        {
            // The comparison is strict. With a 5 s timeout, exactly 5 s elapsed has not timed out,
            // and 5.001 s has.
            get { return Timeout.TimeSpan > TimeSpan.Zero && ElapsedTime.TimeSpan > Timeout.TimeSpan; }
        }

        public bool IsActive
        {
            // Becomes false when End runs and true again after Begin.
            get { return EndTime == null; }
        }

        public Activity Parent { get; internal set; }

        IActivity IActivity.Parent
        {
            get { return Parent; }
        }

        public ActivityStatus Status { get; set; }

        public Duration Timeout { get; }

        public int TotalDuration
        {
            // The int cast drops the fraction, so 1234.9 ms becomes 1234.
            get { return (int)ElapsedTime.TimeSpan.TotalMilliseconds; }
        }

        /// <summary>
        /// This base calculation fills these counters only by summing the totals of child
        /// activities.
        /// </summary>
        public int TotalErrorCount { get; protected internal set; }
        public int TotalWarningCount { get; protected internal set; }
        public int TotalBlockedTestCaseCount { get; protected internal set; }
        public int TotalFailedTestCaseCount { get; protected internal set; }
        public int TotalSuccessTestCaseCount { get; protected internal set; }
        public int TotalBlockedCount { get; protected internal set; }
        public int TotalFailedCount { get; protected internal set; }
        public int TotalSuccessCount { get; protected internal set; }
        public int TotalChildMaintenanceModeCount { get; protected internal set; }
        public int ChildBlockedCount { get; protected internal set; }
        public int ChildFailedCount { get; protected internal set; }
        public int ChildSuccessCount { get; protected internal set; }

        /// <summary>Gets the path of activity names from the test suite down to this activity.</summary>
        internal virtual string PathName
        {
            // The base adds no segment of its own, so the path is the parent's path, or empty at
            // the root. A module group under a parent path "\Suite" yields "\Suite\Group".
            get { return Parent != null ? Parent.PathName : string.Empty; }
        }

        /// <summary>Gets the id under which equal activities of two reports are merged.</summary>
        internal virtual string MergeId
        {
            // Defaults to the type name, so two activities of the same kind share an id unless a
            // subclass overrides it.
            get { return TypeName; }
        }

        /// <summary>Gets the display name of the kind of activity.</summary>
        protected virtual string Name
        {
            get { return GetType().Name; }
        }

        /// <summary>Gets the value of the "type" attribute in the report data.</summary>
        protected virtual string TypeName
        {
            // By default this is the lower-cased class name, for example "rootactivity" for a
            // class named RootActivity.
            get { return Name.ToLowerInvariant(); }
        }

        /// <summary>Gets the path of activity names from the test suite down to this activity.</summary>
        public string DisplayPath
        {
            get { return PathName; }
        }

        /// <summary>Gets the plain report items (no activities) of this activity.</summary>
        internal IEnumerable<IReportItemInternal> ReportItemChildren
        {
            // Evaluated lazily, so each enumeration reflects the current children.
            get { return children.OfType<IReportItemInternal>(); }
        }

        IEnumerable<IReportItemInternal> IActivityReportItem.ReportItemChildren
        {
            get { return ReportItemChildren; }
        }

        IXmlPrintable IReportItemPrintable.Printable
        {
            get { return printable; }
        }

        /// <summary>
        /// Restarts timing: the begin time moves to now, and clearing EndTime makes the activity
        /// active again. Status is left unchanged.
        /// </summary>
        internal void Begin()
        {
            BeginTime = DateTime.Now;
            EndTime = null;
        }

        /// <summary>
        /// After this call, ElapsedTime is fixed at EndTime minus BeginTime.
        /// </summary>
        internal void End(ActivityStatus result)
        {
            Status = result;
            EndTime = DateTime.Now;
        }

        /// <summary>Removes the last child activity, e.g. a failed try that is retried.</summary>
        internal void PopActivity()
        {
            // Scans from the end and removes only the nearest child activity; report items are
            // kept. For example, [item, act, item2] becomes [item, item2]. If there is no child
            // activity, nothing changes.
            for (var i = children.Count - 1; i >= 0; i--)
            {
                if (children[i] is Activity)
                {
                    children.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Finds the nearest activity of type <typeparamref name="T"/> on the way up to the root.
        /// </summary>
        internal Opt<T> GetActivity<T>(Predicate<T> predicate, bool includeSelf) where T : class
        {
            // When includeSelf is false the search starts at the parent. A null predicate accepts
            // the first match of the type. Reaching past the root returns None.
            for (var act = includeSelf ? this : Parent; act != null; act = act.Parent)
            {
                var result = act as T;
                if (result != null && (predicate == null || predicate(result)))
                    return new Opt<T>(result);
            }
            return Opt<T>.None;
        }

        /// <summary>Returns this activity and all descendant activities, parents before children.</summary>
        internal IEnumerable<Activity> Traverse()
        {
            yield return this;
            // Each level's child activities are copied to a list before recursing, so changes to
            // the children during enumeration do not break the iterator. The order is depth-first,
            // parents before children.
            foreach (var child in children.OfType<Activity>().ToList())
            {
                foreach (var act in child.Traverse())
                    yield return act;
            }
        }

        /// <summary>Adds the meta infos a report item lacks, e.g. the user code position.</summary>
        internal void InferMissingReportMetaInfos(ReportItem item)
        {
            // Delegates to ActivityStack; no state of this activity is used.
            ActivityStack.AddCodeMetaInfo(item.MetaInfos);
        }

        /// <summary>Recalculates the error, warning and result counters of this activity and its children.</summary>
        internal virtual void CalculateTotalErrorAndWarningCount()
        {
            // Resetting first keeps repeated calls from adding the same counts twice.
            TotalErrorCount = TotalWarningCount = 0;
            TotalBlockedTestCaseCount = TotalFailedTestCaseCount = TotalSuccessTestCaseCount = 0;
            TotalBlockedCount = TotalFailedCount = TotalSuccessCount = TotalChildMaintenanceModeCount = 0;
            ChildBlockedCount = ChildFailedCount = ChildSuccessCount = 0;

            foreach (var child in children)
            {
                var act = child as Activity;
                if (act == null)
                {
                    var item = child as IReportItemInternal;
                    if (item != null && item.Level != null)
                    {
                        // An item counts as an error if its level is at least Error and is not
                        // Success. It counts as a warning if its level is from Warn up to, but not
                        // including, Error. Items without a level are not counted.
                        if (item.Level >= ReportLevel.Error && item.Level != ReportLevel.Success)
                            TotalErrorCount++;
                        else if (item.Level >= ReportLevel.Warn && item.Level < ReportLevel.Error)
                            TotalWarningCount++;
                    }
                    continue;
                }

                // Recalculating the child before reading its totals means one call on the root
                // refreshes the whole subtree.
                act.CalculateTotalErrorAndWarningCount();
                TotalErrorCount += act.TotalErrorCount;
                TotalWarningCount += act.TotalWarningCount;
                TotalBlockedTestCaseCount += act.TotalBlockedTestCaseCount;
                TotalFailedTestCaseCount += act.TotalFailedTestCaseCount;
                TotalSuccessTestCaseCount += act.TotalSuccessTestCaseCount;
                TotalBlockedCount += act.TotalBlockedCount;
                TotalFailedCount += act.TotalFailedCount;
                TotalSuccessCount += act.TotalSuccessCount;
                TotalChildMaintenanceModeCount += act.TotalChildMaintenanceModeCount;

                // Counts only direct child activities. Ignored is counted as blocked, and other
                // statuses, such as Pending, are not counted.
                if (act.Status == ActivityStatus.Success)
                    ChildSuccessCount++;
                else if (act.Status == ActivityStatus.Failed)
                    ChildFailedCount++;
                else if (act.Status == ActivityStatus.Ignored)
                    ChildBlockedCount++;
            }
        }

        /// <summary>Prints the activity specific attributes and elements.</summary>
        protected abstract void DecorateXml(XmlPrinter printer);

        public XmlNode ToXmlNode(XmlDoc doc)
        {
            return PrintToNodeHelper(doc, this);
        }

        /// <summary>
        /// Prints a report item and appends the resulting node to the root of <paramref name="printer"/>.
        /// </summary>
        internal static XmlNode PrintToNodeHelper(XmlDoc printer, IReportItem testContainerActivity)
        {
            // Uses the invariant culture. The text is wrapped in <temp> so it parses with a single
            // root. If nothing was printed, the method returns null. The node is cloned before it
            // is added to the root, so the appended node is separate from the temporary document.
            var text = new StringWriter(CultureInfo.InvariantCulture);
            XmlPrinter.PrintDocument(((IReportItemPrintable)testContainerActivity).Printable, text, false);
            var node = XmlDoc.CreateFromString("<temp>" + text + "</temp>").Root.Children.FirstOrDefault();
            if (node == null)
                return null;
            node = node.Clone();
            printer.Root.AddChild(node);
            return node;
        }

        private sealed class XmlPrinterImpl : IXmlPrintable
        {
            private readonly Activity activity;

            public XmlPrinterImpl(Activity activity)
            {
                this.activity = activity;
            }

            public void PrintXml(XmlPrinter printer)
            {
                var a = activity;
                // An activity that is still Pending is written with result Success.
                printer.TagOpen("activity")
                       .Attribute("type", a.TypeName)
                       .Attribute("result", (a.Status == ActivityStatus.Pending ? ActivityStatus.Success : a.Status).ToString());
                // the root writes its own timestamp (with the ISO form beside it)
                if (!(a is RootActivity))
                    printer.Attribute("timestamp", a.BeginTime.ToString(CultureInfo.InvariantCulture));
                // The duration is written with a unit suffix, for example "1234ms".
                printer.Attribute("duration", a.TotalDuration.ToString(CultureInfo.InvariantCulture) + "ms")
                       .Attribute("totalerrorcount", a.TotalErrorCount.ToString(CultureInfo.InvariantCulture))
                       .Attribute("totalwarningcount", a.TotalWarningCount.ToString(CultureInfo.InvariantCulture))
                       .Attribute("totalsuccesscount", a.TotalSuccessCount.ToString(CultureInfo.InvariantCulture))
                       .Attribute("totalfailedcount", a.TotalFailedCount.ToString(CultureInfo.InvariantCulture))
                       .Attribute("totalblockedcount", a.TotalBlockedCount.ToString(CultureInfo.InvariantCulture))
                       .Attribute("totalsuccesstestcasecount", a.TotalSuccessTestCaseCount.ToString(CultureInfo.InvariantCulture))
                       .Attribute("totalfailedtestcasecount", a.TotalFailedTestCaseCount.ToString(CultureInfo.InvariantCulture))
                       .Attribute("totalblockedtestcasecount", a.TotalBlockedTestCaseCount.ToString(CultureInfo.InvariantCulture));
                // Custom properties follow the built-in attributes and come before the attributes
                // added by DecorateXml.
                foreach (var prop in a.customProperties)
                    printer.Attribute(prop.Key, prop.Value);

                a.DecorateXml(printer);

                // The detail and errormessage elements are written only when their text is not
                // empty.
                if (!string.IsNullOrEmpty(a.DetailMessage))
                    printer.TagOpen("detail").Text(a.DetailMessage).TagClose();
                if (!string.IsNullOrEmpty(a.ErrorMessage))
                    printer.TagOpen("errormessage").Text(a.ErrorMessage).TagClose();

                // Prints from a copy of the child list, skipping children that are not printable.
                // Child activities print their own element, nested inside this one.
                foreach (var child in a.children.ToList())
                {
                    var printableChild = child as IReportItemPrintable;
                    if (printableChild != null)
                        printer.Print(printableChild.Printable);
                }
                printer.TagClose();
            }
        }
    }
}
