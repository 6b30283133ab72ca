/*
 * Holds the conflict dialog's user settings, persisted as JSON: saved window placement, compare
 * layout defaulting to Columns, and diff view defaulting to Tree.
 */
using Newtonsoft.Json;
using Ranorex.Tools.ViewModels.Interfaces.Factories;

namespace Ranorex.Tools.Services
{
    /// <summary>
    /// Merger dialog user settings.
    /// </summary>
    internal sealed class MergerSettings
    {
        /// <summary>
        /// Stored under the JSON key LastSavedDialogArea, not the property name.
        /// </summary>
        [JsonProperty(PropertyName = "LastSavedDialogArea")]
        public WindowPlacementStruct ConflictDialogArea { get; set; }

        public CompareLayout CompareLayout { get; set; } = CompareLayout.Columns;

        public DiffType DiffView { get; set; } = DiffType.Tree;
    }
}
