/*
 * Keeps an in-memory list of entries that pair an Azure DevOps id and title with a local id and
 * title, and saves it as indented JSON with camelCase names. Add replaces any entries with the
 * same Key before appending the new one. RemoveByAzure drops only the first match, and the two
 * lookups return the first entry matching either side. Add, RemoveByAzure and Load raise
 * MappingChanged; Save does not.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Ranorex.Integrations.ADO.Services
{
    namespace Ranorex.Integrations.ADO.Mapping
    {
        public record MappingEntry(long AzureId, string AzureTitle, string LocalId, string LocalTitle, string Key)
        {
            public string Key { get; } = Key;
        }

        public sealed class TestCaseMap
        {
            public ObservableCollection<MappingEntry> Items { get; } = new();

            private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
            {
                WriteIndented = true,
                Converters = { new JsonStringEnumConverter() }
            };

            public event EventHandler? MappingChanged;

            public bool Add(MappingEntry entry)
            {
                // The matches are copied with ToList first, because removing items from the
                // collection while enumerating it would throw.
                foreach (var existing in Items.Where(e => e.Key == entry.Key).ToList())
                    Items.Remove(existing);

                Items.Add(entry);
                MappingChanged?.Invoke(this, EventArgs.Empty);
                return true;
            }

            public bool RemoveByAzure(int azureId)
            {
                var existing = Items.FirstOrDefault(e => e.AzureId == azureId);
                if (existing == null) return false;
                Items.Remove(existing);
                MappingChanged?.Invoke(this, EventArgs.Empty);
                return true;
            }

            public string? GetLocal(long azureId) => Items.FirstOrDefault(e => e.AzureId == azureId)?.LocalId;
            public long? GetAzure(string localId) => Items.FirstOrDefault(e => e.LocalId == localId)?.AzureId;

            public void Save(string filePath)
            {
                // ObservableCollection は配列へコピーしてからシリアライズ
                var list = Items.ToArray();
                var json = JsonSerializer.Serialize(list, Json);
                File.WriteAllText(filePath, json);
            }

            public void Load(string filePath)
            {
                // A missing file leaves Items unchanged and raises no event.
                if (!File.Exists(filePath)) return;
                var json = File.ReadAllText(filePath);
                // A file holding the JSON literal null gives an empty array, so Items is cleared.
                var arr = JsonSerializer.Deserialize<MappingEntry[]>(json, Json) ?? Array.Empty<MappingEntry>();
                Items.Clear();
                foreach (var e in arr) Items.Add(e);
                MappingChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
