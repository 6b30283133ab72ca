/*
 * Holds a list of CustomProperty entries and exposes them as the object's properties through
 * ICustomTypeDescriptor. An editor that asks the type descriptor for properties then sees one
 * property per entry instead of the class's real members. GetProperties(attributes) builds fresh
 * CustomPropertyDescriptors on every call, in list order. Most other descriptor members defer to
 * TypeDescriptor's default handling for this instance.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace Ranorex.Controls.Utils.DynamicPropertyGrid
{
    internal class DynamicProperties : CollectionBase, ICustomTypeDescriptor
    {
        #region Collection management

        public CustomProperty this[int index]
        {
            get { return (CustomProperty)List[index]; }
            set { List[index] = value; }
        }

        public void Add(CustomProperty value)
        {
            List.Add(value);
        }
        /// <summary>
        /// Removes only the first entry whose name matches exactly (case-sensitive); names that
        /// match nothing are ignored. The break is needed because the list's enumerator throws if
        /// the foreach continues after a removal.
        /// </summary>
        public void Remove(string propertyName)
        {
            foreach (CustomProperty prop in List)
            {
                if (prop.Name.Equals(propertyName))
                {
                    List.Remove(prop);
                    break;
                }                
            }
        }

        #endregion

        #region ICustomTypeDescriptor methods

        /// <summary>
        /// The descriptors wrap the stored instances, so a grid edit writes straight into the entry
        /// held here. The given attributes go unchanged to every descriptor, and an empty
        /// collection yields an empty descriptor collection.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Create a collection object to hold property descriptors
            PropertyDescriptor[] propDescs = new PropertyDescriptor[Count];

            for (int i = 0; i < Count; i++)
            {
                // Create a new property descriptor for the property item and add
                // it to the collection.
                CustomProperty prop = this[i];
                propDescs[i] = new CustomPropertyDescriptor(ref prop, attributes);
            }

            // Return the property descriptor collection
            return new PropertyDescriptorCollection(propDescs);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Passing true as noCustomTypeDesc makes this overload return the class's own reflected
        /// properties rather than the entries.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            return TypeDescriptor.GetProperties(this, true);
        }

        /// <summary>
        /// This collection is reported as the owner of every descriptor, because the values live in
        /// the entries and not in a separate component.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }        
        #endregion
    }
}
