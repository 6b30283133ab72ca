/*
 * Checks a recording file for common problems when it is saved or closed. Each hook reloads the
 * record table from disk and passes it to its own list of checks. RunCoachingOnAction stops at the
 * first check that returns a result, so each event yields at most one notification, and list order
 * decides which problem wins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ranorex.Common.Types;
using Ranorex.Core.Recorder;

namespace Ranorex.Sharpdevelop.Coach;

internal class RecordingCoach : IFileCoach
{
    /// <summary>
    /// More rows than this, so 31 or more, triggers the excessive-items notice.
    /// </summary>
    internal static readonly int NumberOfAllowedActions = 30;

    private readonly string fileName;

    /// <summary>
    /// Save checks in priority order. For example, a 40-row recording with an absolute start path
    /// reports only the start path.
    /// </summary>
    internal readonly List<Func<RecordTable, Opt<CoachResult>>> coachingOnSaveFunctions =
    [
        CheckStartAppPath,
        CheckForTooManyItems,
        RecommendWaitForAction,
        CheckKeyboardSequence,
        CheckMouseUpDownActions,
        CheckMouseWheelActions,
        CheckForRepoItem
    ];

    /// <summary>
    /// An empty table has no disabled rows, so these two close checks never both apply.
    /// </summary>
    internal List<Func<RecordTable, Opt<CoachResult>>> coachingOnCloseFunctions =
    [
        CheckForDisabledActions,
        CheckForEmpty
    ];

    public RecordingCoach(string filename)
    {
        fileName = filename;
    }

    public Opt<CoachResult> DoCoachingOnSave()
    {
        var recordTable = RecordTable.CreateFromFile(fileName);
        return RunCoachingOnAction(recordTable, coachingOnSaveFunctions);
    }

    public Opt<CoachResult> DoCoachingOnClose()
    {
        var recordTable = RecordTable.CreateFromFile(fileName);
        return RunCoachingOnAction(recordTable, coachingOnCloseFunctions);
    }

    /// <summary>
    /// Returns the first result in list order. An empty list, or one where every check passes,
    /// yields None.
    /// </summary>
    internal static Opt<CoachResult> RunCoachingOnAction(RecordTable recordTable,
        List<Func<RecordTable, Opt<CoachResult>>> actionList)
    {
        foreach (var func in actionList)
        {
            var opt = func.Invoke(recordTable);
            if (opt.HasValue)
                return opt;
        }

        return Opt<CoachResult>.None;
    }

    private static Opt<CoachResult> CheckMouseUpDownActions(RecordTable recordTable)
    {
        var mouseRecordItems = recordTable.RecordedItems.OfType<MouseRecordItem>();
        // Looks only at mouse rows and tracks whether a Down still waits for its Up. An Up with no
        // pending Down is reported, as is a Click or DoubleClick while a Down is pending. Down,
        // Click is flagged; Down, Up, Click passes. A trailing Down with no Up is not reported.
        var lastMouseDownRecordItem = false;
        foreach (var item in mouseRecordItems)
            switch (item.Action)
            {
                case MouseAction.Down:
                    lastMouseDownRecordItem = true;
                    break;
                case MouseAction.Up:
                    if (lastMouseDownRecordItem == false)
                        return Opt.From(new CoachResult(RxCoachNotifications.InconsistentMouseClickNoti));
                    lastMouseDownRecordItem = false;
                    break;
                case MouseAction.Click:
                case MouseAction.DoubleClick:
                    if (lastMouseDownRecordItem == true)
                        return Opt.From(new CoachResult(RxCoachNotifications.InconsistentMouseClickNoti));
                    break;
                case MouseAction.Smooth:
                    break;
                default:
                    // A MouseAction value not listed here throws, and the service logs that
                    // exception instead of showing a notice.
                    throw new NotImplementedException($"{nameof(MouseAction)}.{item.Action} not considered.");
            }

        return Opt<CoachResult>.None;
    }

    private static Opt<CoachResult> CheckMouseWheelActions(RecordTable recordTable)
    {
        var mouseWheelRecordItems = recordTable.RecordedItems.OfType<MouseWheelRecordItem>();
        // A single mouse wheel row is enough to suggest an ensure-visible step.
        if (mouseWheelRecordItems.Any())
            return Opt.From(new CoachResult(RxCoachNotifications.SuggestEnsureVisibleNoti));
        return Opt<CoachResult>.None;
    }

    private static Opt<CoachResult> CheckStartAppPath(RecordTable recordTable)
    {
        // Reads the drive of the URI path's root. Any exception from that lookup counts as not a
        // network drive.
        static bool IsNetworkDrive(Uri u)
        {
            try
            {
                var d = new DriveInfo(Path.GetPathRoot(u.AbsolutePath));
                return d.DriveType == DriveType.Network;
            }
            catch
            {
                return false;
            }
        }

        var runAppRecordItems = recordTable.RecordedItems.OfType<RunApplicationRecordItem>();
        // Only the first unbound row whose file name parses as an absolute URI is judged. A
        // network drive gives the named-path notice, and any other drive gives the absolute-path
        // notice. Bound rows and relative names are skipped.
        foreach (var item in runAppRecordItems)
            if (!item.HasBindings()
                && Uri.TryCreate(item.FileName, UriKind.Absolute, out var uri))
                return IsNetworkDrive(uri)
                    ? Opt.From(new CoachResult(RxCoachNotifications.NamedStartPathNoti))
                    : Opt.From(new CoachResult(RxCoachNotifications.AbsoluteStartPathNoti));

        return Opt<CoachResult>.None;
    }

    private static Opt<CoachResult> CheckForDisabledActions(RecordTable recordTable)
    {
        if (recordTable.RecordedItems.Any(ri => !ri.Enabled))
            return Opt.From(new CoachResult(RxCoachNotifications.DisabledRecItemsNoti));
        return Opt<CoachResult>.None;
    }

    private static Opt<CoachResult> CheckKeyboardSequence(RecordTable recordTable)
    {
        var keySequenceRecordItems = recordTable.RecordedItems.OfType<KeyboardSequenceRecordItem>();
        // Flags a sequence that mixes plain characters with braced key tokens. "abc{Return}"
        // matches, while "{Return}" or "{Ctrl down}{Return}" on its own does not.
        if (keySequenceRecordItems.Select(kri => kri.KeySequence)
            .Any(ks => Regex.IsMatch(ks, @"({[^{}]+})[^{]+|[^}]+({[^{}]+})")))
            return Opt.From(new CoachResult(RxCoachNotifications.UnreadableKeySequNoti));

        // Second pass: two adjacent unbound key-sequence rows are reported as unmerged. Any other
        // row in between, including a bound sequence, resets the flag.
        var lastRowIsKeySeq = false;
        foreach (var ri in recordTable.RecordedItems)
            if (ri is KeyboardSequenceRecordItem && !ri.HasBindings())
            {
                if (lastRowIsKeySeq)
                    return Opt.From(new CoachResult(RxCoachNotifications.NonMergedKeySequNoti));
                lastRowIsKeySeq = true;
            }
            else
            {
                lastRowIsKeySeq = false;
            }

        return Opt<CoachResult>.None;
    }

    private static Opt<CoachResult> CheckForRepoItem(RecordTable recordTable)
    {
        // Mouse, keyboard, screenshot logging and key-sequence rows are reported when any of them
        // has null Info. Logging rows with other actions are not considered.
        var mouseRecordItems = recordTable.RecordedItems.OfType<MouseRecordItem>().AsEnumerable<ElementRecordItem>();
        var keyboardRecordItems = recordTable.RecordedItems.OfType<KeyboardRecordItem>().AsEnumerable<ElementRecordItem>();
        var loggingRecordItems = recordTable.RecordedItems.OfType<LoggingRecordItem>()
            .Where(lri => lri.Action == ReportAction.Screenshot).AsEnumerable<ElementRecordItem>();
        var keySequenceRecordItems = recordTable.RecordedItems.OfType<KeyboardSequenceRecordItem>().AsEnumerable<ElementRecordItem>();
        if (mouseRecordItems.Concat(keyboardRecordItems).Concat(loggingRecordItems).Concat(keySequenceRecordItems)
            .Any(fa => fa.Info == null))
            return Opt.From(new CoachResult(RxCoachNotifications.RecWithoutRepoNoti));
        return Opt<CoachResult>.None;
    }

    private static Opt<CoachResult> RecommendWaitForAction(RecordTable recordTable)
    {
        // A validation row directly after an explicit delay is reported. Any other row between
        // them resets the flag, so Delay, Click, Validate passes.
        var lastRowIsDelay = false;
        foreach (var ri in recordTable.RecordedItems)
            switch (ri)
            {
                case ExplicitDelayRecordItem:
                    lastRowIsDelay = true;
                    break;
                case ValidationRecordItem when lastRowIsDelay:
                    return Opt.From(new CoachResult(RxCoachNotifications.RecommendWaitForActionNoti));
                default:
                    lastRowIsDelay = false;
                    break;
            }

        return Opt<CoachResult>.None;
    }

    private static Opt<CoachResult> CheckForTooManyItems(RecordTable recordTable)
    {
        // The comparison is strict, so exactly 30 rows pass.
        if (recordTable.RecordedItems.Count > NumberOfAllowedActions)
            return Opt.From(new CoachResult(RxCoachNotifications.ExcessiveRecItemsNoti));
        return Opt<CoachResult>.None;
    }

    private static Opt<CoachResult> CheckForEmpty(RecordTable recordTable)
    {
        if (recordTable.RecordedItems.Count == 0)
            return Opt.From(new CoachResult(RxCoachNotifications.NoRecItemsNoti));
        return Opt<CoachResult>.None;
    }
}
