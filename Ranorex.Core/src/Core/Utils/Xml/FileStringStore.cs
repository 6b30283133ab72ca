using System.IO;
using System.Text;

namespace Ranorex.Core.Utils.Xml
{
    /// <summary>
    /// Keeps a string in a file: <see cref="Load"/> reads the file (empty if it does not exist),
    /// <see cref="Save"/> writes it.
    /// </summary>
    internal sealed class FileStringStore : IDataStore<string>
    {
        private readonly string filePath;

        public FileStringStore(string filePath)
        {
            this.filePath = filePath;
            Data = string.Empty;
        }

        public string Data { get; set; }

        public void Load()
        {
            Data = File.Exists(filePath) ? File.ReadAllText(filePath, Encoding.UTF8) : string.Empty;
        }

        public void Save()
        {
            var directory = System.IO.Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
            File.WriteAllText(filePath, Data ?? string.Empty, Encoding.UTF8);
        }
    }
}
