/*
 * Value converters that the dialog's XAML bindings use to turn hotkeys, pause state, time spans
 * and counts into display text, visibility and a percentage. Each converter casts its inputs
 * directly. The constructor places the window in the bottom-right corner of the work area.
 */
using System;
using System.Windows;
using System.Windows.Forms;

using Ranorex;
using Ranorex.Core.Recorder;
using Ranorex.Mvvm.Converters;
using Ranorex.Tools.Resources;

namespace TestExecMonitor
{
    public partial class ProgressDialog : HoverOpacityWindow
    {
        // format keys for text entries
        public static readonly FuncConvertDelegate AbortKeyToStringConverter = (value, _) =>
        {
            var abortKey = (Keys)value;
            // The skip hint is shown only when the abort key does not include the Shift modifier.
            var withSkipKey = (abortKey & Keys.Shift) == 0;

            if (abortKey == Keys.None)
                return StringResources.NoAbortKeySetText;

            // With abort key F12 and no Shift, this yields the abort text followed by a space and
            // the skip text, both formatted with F12.
            return $"{string.Format(StringResources.PressToAbortText1A, abortKey)}{ExtraMessage()}";
            string ExtraMessage() => withSkipKey ? @$" {string.Format(StringResources.PressToSkipText1A, abortKey)}" : String.Empty;
        };

        public static readonly FuncMultiConvertDelegate PauseKeyToStringConverter = (values, _) =>
        {
            var pauseKey = (Keys) values[0];
            // Any status other than NotPaused, including a pausing state, shows the resume prompt.
            var testState = (PauseStatus) values[1];

            if (pauseKey == Keys.None)
                return StringResources.NoPauseKeySetText;

            return TextMessage();
            string TextMessage() => (testState != PauseStatus.NotPaused)
                ? string.Format(StringResources.PressToResumeText1A, pauseKey)
                : string.Format(StringResources.PressToPauseText1A, pauseKey);
        };

        // format time duration to Visibility
        public static readonly FuncConvertDelegate TimespanToVisibility = (value, _) =>
            ((TimeSpan)value).TotalMilliseconds > 0.0 ? Visibility.Visible : Visibility.Collapsed;

        // calculate percentage from: totalExecDuration (total test execution duration)
        //                        and timeRemaining    (remaining time on timeout)
        public static readonly FuncMultiConvertDelegate CalcProgressPercentage = (values, _) =>
        {
            var totalExecDuration = (TimeSpan)values[0];
            var timeRemaining = (TimeSpan)values[1];
            // With a total of 60 s and 15 s remaining, this gives (1 - 0.25) * 100 = 75.
            var percent = (1 - timeRemaining.TotalMilliseconds / totalExecDuration.TotalMilliseconds) * 100;
            // The result is clamped to 0–100; remaining time longer than the total would otherwise
            // give a negative value.
            return Math.Max(0, Math.Min(percent, 100));
        };

        // format time duration to a textstring
        public static readonly FuncConvertDelegate TimespanToString = (value, _) =>
            new Ranorex.Duration((TimeSpan)value).ToString("g0") ?? string.Empty;

        // format int to VisibilityConverter
        public static readonly FuncConvertDelegate IntToVisibility = (value, _) =>
            (int)value == 0 ? Visibility.Collapsed : Visibility.Visible;

        public static readonly FuncConvertDelegate PauseToString = (value, _) =>
	            ((int)value == 0) ? "Running" : ((int)value == 1)? "Pausing" : "Paused";


        public ProgressDialog()
        {
            InitializeComponent();
            
            // position this window at bottom right corner above taskbar with 6px margin
            Top = SystemParameters.WorkArea.Bottom - Height - 6;
            // With a work area right edge of 1920 and Width 300, Left becomes 1614.
            Left = SystemParameters.WorkArea.Right - Width - 6;
        }
    }
}
