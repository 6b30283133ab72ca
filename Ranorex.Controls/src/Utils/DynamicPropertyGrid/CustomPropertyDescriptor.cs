/*
 * Adapts one CustomProperty to the PropertyDescriptor model, so a property grid reads and writes
 * the wrapped object directly and ignores the component argument it passes in. Resetting and
 * serialization are turned off.
 */
using System;
using System.ComponentModel;

namespace Ranorex.Controls.Utils.DynamicPropertyGrid
{
    internal class CustomPropertyDescriptor : PropertyDescriptor
    {
        private readonly CustomProperty property;
        /// <summary>
        /// The ref parameter is only read. The descriptor keeps the same CustomProperty instance,
        /// so a value set through SetValue appears in the collection entry itself.
        /// </summary>
        public CustomPropertyDescriptor(ref CustomProperty prop, Attribute[] attributes)
            : base(prop.Name, attributes )
        {
            property = prop;
        }

        public override Type ComponentType { get { return null; } }
        public override bool IsReadOnly { get { return property.ReadOnly; } }
        public override Type PropertyType { get { return property.PropertyType; } }
        public override string Description { get { return property.Description; } }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override object GetValue(object component)
        {
            return property.Value;
        }

        public override void ResetValue(object component)
        {           
        }

        public override void SetValue(object component, object value)
        {
            property.Value = value;
        }        

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}
