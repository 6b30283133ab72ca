/*
 * Builds one-line JavaScript statements that call functions on the page's window.RxWdAutoApi
 * object for an element id (rxId), and runs them through IScriptable.ExecuteJavascript. Getters
 * start the statement with 'return', so the script result flows back as the method's object
 * result; the other methods discard it. Element ids are placed between single quotes as given,
 * while style and attribute names and values first pass through EscapeForScript. MoveTo builds no
 * script itself and hands the element to MoveToStrategies; the touch helpers send mouse-simulation
 * calls.
 */
using System;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Common.Validation;

namespace Ranorex.Plugin.Driver
{
    internal static class ScriptableAutomationApiExtensions
    {
        private const string AutomationApiNamespace = "window.RxWdAutoApi";

        public static void PerformClick (this IScriptable scriptable, string rxId)
        {
            scriptable.CheckNotNull(nameof(scriptable));
            rxId.CheckIsReadable(nameof(rxId));
            string statement = $"window.RxWdAutoApi.performClick('{rxId}');";
            scriptable.ExecuteJavascript(statement);
        }

        public static void HighlightElement (this IScriptable scriptable, string rxId, TimeSpan duration)
        {
            scriptable.CheckNotNull(nameof(scriptable));
            rxId.CheckIsReadable(nameof(rxId));
            // The duration goes over as a quoted number of milliseconds: 1.5 seconds becomes
            // '1500'.
            string statement = $"{AutomationApiNamespace}.highlightElement('{rxId}', '{duration.TotalMilliseconds}');";
            scriptable.ExecuteJavascript(statement);
        }

        public static object GetStyle (this IScriptable scriptable, string rxId, string name)
        {
            scriptable.CheckNotNull(nameof(scriptable));
            rxId.CheckIsReadable(nameof(rxId));
            name.CheckIsReadable(nameof(name));
            // The style name is escaped, so a name such as a'b reaches the script as a\'b and
            // cannot end the quoted argument early.
            string statement = $"return {AutomationApiNamespace}.getStyle('{rxId}', '{EscapeForScript(name)}');";
            return scriptable.ExecuteJavascript(statement);
        }

        public static void SetStyle (this IScriptable scriptable, string rxId,string name, string value)
        {
            scriptable.CheckNotNull(nameof(scriptable));
            rxId.CheckIsReadable(nameof(rxId));
            name.CheckIsReadable(nameof(name));
            value.CheckIsReadable(nameof(value));
            // This statement starts with 'return' like the getters, but the method ignores the
            // result.
            string statement = $"return {AutomationApiNamespace}.setStyle('{rxId}', '{EscapeForScript(name)}', '{EscapeForScript(value)}');";
            scriptable.ExecuteJavascript(statement);
        }

        public static void EnsureVisible (this IScriptable scriptable, string rxId)
        {
            scriptable.CheckNotNull(nameof(scriptable));
            rxId.CheckIsReadable(nameof(rxId));
            string statement = $"window.RxWdAutoApi.ensureVisible('{rxId}');";
            scriptable.ExecuteJavascript(statement);
        }

        public static object GetOuterHtml (this IScriptable scriptable, string rxId)
        {
            scriptable.CheckNotNull(nameof(scriptable));
            rxId.CheckIsReadable(nameof(rxId));
            string statement = $"return {AutomationApiNamespace}.getOuterHtml('{rxId}');";
            return scriptable.ExecuteJavascript(statement);
        }

        public static object GetInnerHtml (this IScriptable scriptable, string rxId)
        {
            scriptable.CheckNotNull(nameof(scriptable));
            rxId.CheckIsReadable(nameof(rxId));
            string statement = $"return {AutomationApiNamespace}.getInnerHtml('{rxId}');";
            return scriptable.ExecuteJavascript(statement);
        }

        public static void Focus (this IScriptable scriptable, string rxId)
        {
            scriptable.CheckNotNull(nameof(scriptable));
            rxId.CheckIsReadable(nameof(rxId));
            string statement = $"window.RxWdAutoApi.focus('{rxId}');";
            scriptable.ExecuteJavascript(statement);
        }

        public static void MoveTo (this IScriptable scriptable, string rxId, TouchEvent touchEvent)
        {
            scriptable.CheckNotNull(nameof(scriptable));
            rxId.CheckIsReadable(nameof(rxId));
            // Delegates to the shared MoveToStrategies instance, which receives the scriptable and
            // the element id.
            MoveToStrategies.Instance.Apply(scriptable, rxId);
        }

        public static void SimulateMoveTo (this IScriptable scriptable, string rxId)
        {
            string statement = $"window.RxWdAutoApi.simulateMoveTo('{rxId}');";
            scriptable.ExecuteJavascript(statement);
        }

        public static void TouchStart (this IScriptable scriptable, string rxId)
        {
            // A touch start is simulated with the API's mouse-down function, and TouchEnd below
            // uses mouse-up.
            string statement = $"window.RxWdAutoApi.simulateMouseDown('{rxId}');";
            scriptable.ExecuteJavascript(statement);
        }

        public static void TouchEnd (this IScriptable scriptable, string rxId)
        {
            string statement = $"window.RxWdAutoApi.simulateMouseUp('{rxId}');";
            scriptable.ExecuteJavascript(statement);
        }

        public static void SetAttribute (this IScriptable scriptable, string rxId, string name, string value)
        {
            scriptable.CheckNotNull(nameof(scriptable));
            rxId.CheckIsReadable(nameof(rxId));
            name.CheckIsReadable(nameof(name));
            // Here value is not checked. EscapeForScript maps null to null, and interpolation
            // writes null as an empty string, so a null value reaches the script as ''.
            string statement = $"return {AutomationApiNamespace}.setAttribute('{rxId}', '{EscapeForScript(name)}', '{EscapeForScript(value)}');";
            scriptable.ExecuteJavascript(statement);
        }

        public static void MarkDomAsChanged (this IScriptable scriptable)
        {
            scriptable.CheckNotNull(nameof(scriptable));
            // Takes no element id; the call addresses the page as a whole.
            string statement = $"window.RxWdAutoApi.markDomAsChanged();";
            scriptable.ExecuteJavascript(statement);
        }

        private static string EscapeForScript (string text)
        {
            // Backslashes are doubled first so that the backslashes added for quotes and line
            // breaks are not doubled again. Example: it's becomes it\'s, and C:\x becomes C:\\x.
            // Null input returns null.
            return text?.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }
    }
}
