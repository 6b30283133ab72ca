using System;
using System.Collections.Generic;

namespace Ranorex.Controls
{
    /// <summary>
    /// Event arguments for the event <see cref="Shell.OnExternalLinksClicked"/> that is raised
    /// when a hyperlink with the scheme <c>ranorex-studio</c> has been clicked or triggered.
    /// </summary>
    public class ExternalLinksClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Create a new instance of <see cref="ExternalLinksClickedEventArgs"/> with the specified action
        /// </summary>
        /// <param name="action">Action extracted from an '<c>action</c>' hyperlink query argument</param>
        public ExternalLinksClickedEventArgs(string action)
        {
            Action = action.ToLowerInvariant();

            MetaInfo    = new Dictionary<string, string>();
            VarBindings = new Dictionary<string, string>();
        }
        /// <summary>
        /// Action that must be performed
        /// </summary>
        public string Action { get; private set; }

        /// <summary>Collection of query arguments categorized as meta info.</summary>
        public IDictionary<string, string> MetaInfo { get; private set; }

        /// <summary>Collection of query arguments categorized as variable binding.</summary>
        public IDictionary<string, string> VarBindings { get; private set; }
    }
}
