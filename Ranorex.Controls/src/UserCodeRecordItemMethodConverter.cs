/*
 * Converter for a user-code item's method that keeps the base class's argument handling, set up by
 * showArgsProp, and stores a record table. It reports no standard values, so the grid shows no
 * drop-down.
 */
using System.ComponentModel;
using System.Drawing.Design;

using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
    class UserCodeRecordItemMethodConverter : PropertyWithArgsArgsConverter
    {
        internal readonly RecordTable recordTable;
        public UserCodeRecordItemMethodConverter(RecordTable recordTable, bool showArgsProp) : base(showArgsProp) { this.recordTable = recordTable; }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
