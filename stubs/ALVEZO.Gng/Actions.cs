// Stand-in for the video server SDK's actions (not served): an action is its text, "Name(arg, ...)"; its byte form is
// that text in UTF-8. Only the members the customer library (FensaVio) calls.
using System;
using System.Collections.Generic;
using System.Text;

namespace ALVEZO.Gng.Actions
{
    public class GngActionParameter
    {
        private readonly object value;

        public GngActionParameter(object value) { this.value = value; }

        public string AsString() { return value == null ? null : Convert.ToString(value); }
    }

    public class GngAction : IDisposable
    {
        private static readonly Dictionary<string, Func<GngAction>> Known = new Dictionary<string, Func<GngAction>>
        {
            { "CustomAction", () => new System.CustomAction() },
            { "UserLogin", () => new System.UserLogin() },
            { "DatabaseRecordingInfoTotal", () => new System.DatabaseRecordingInfoTotal() },
            { "ViewerConnected", () => new ViewerNotification.ViewerConnected() },
        };

        public GngAction() { Parameters = new Dictionary<string, GngActionParameter>(); }

        public int ActionCode { get; protected set; }

        public string ActionName { get; protected set; }

        public IDictionary<string, GngActionParameter> Parameters { get; }

        public virtual string ActionText => ActionName + "(" + string.Join(", ", Arguments()) + ")";

        protected virtual IEnumerable<string> Arguments() { return new string[0]; }

        protected virtual void SetArguments(IList<string> arguments) { }

        /// <summary>Reads an action from its text form; null when the text is no action.</summary>
        public static GngAction Create(string actionText)
        {
            if (string.IsNullOrWhiteSpace(actionText)) return null;
            var open = actionText.IndexOf('(');
            if (open <= 0 || !actionText.TrimEnd().EndsWith(")")) return null;
            var name = actionText.Substring(0, open).Trim();
            var inner = actionText.Substring(open + 1, actionText.TrimEnd().Length - open - 2);
            var arguments = new List<string>();
            foreach (var part in inner.Split(','))
                if (part.Trim().Length > 0) arguments.Add(part.Trim().Trim('"'));
            Func<GngAction> create;
            var action = Known.TryGetValue(name, out create) ? create() : new GngAction { ActionName = name };
            action.SetArguments(arguments);
            return action;
        }

        public static GngAction Create(byte[] data)
        {
            return data == null ? null : Create(Encoding.UTF8.GetString(data));
        }

        public static explicit operator byte[](GngAction action)
        {
            return Encoding.UTF8.GetBytes(action.ActionText);
        }

        public void Dispose() { }
    }
}
