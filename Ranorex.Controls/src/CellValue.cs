/*
 * Holds the text of one grid cell and whether that cell may be edited, and hashes both together.
 */
using Ranorex.Common.Data;

namespace Ranorex.Controls
{
    internal class CellValue
    {
        public CellValue(string value)
        {
            Value = value;
        }

        public CellValue(string value, bool readOnly) : this(value)
        {
            Readonly = readOnly;
        }

        public string Value { get; set; }
        public bool Readonly { get; set; }

        public override int GetHashCode()
        {
            return HashHelper.HashCode(Value, Readonly);
        }
    }
}
