/*
 * Plain mutable record for one grid property: its name, type, current value, description, and
 * read-only and visibility flags.
 */
using System;

namespace Ranorex.Controls.Utils.DynamicPropertyGrid
{
    internal class CustomProperty
    {
        #region Public accessors

        public Type PropertyType { get; set; }
        public string Name { get; set; }
        public object Value { get; set; }
        public bool ReadOnly { get; set; }
        public bool Visible { get; set; }
        public string Description { get; set; }

        #endregion

    }
}
