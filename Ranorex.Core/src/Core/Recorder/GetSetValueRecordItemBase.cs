/*
 * Adds an attribute name to value record items and carries it through the constructors that load
 * from XML, copy an item, or take parameters. The name is written to the attrname XML attribute
 * and added to the change-state hash. For these items the image-based location is hidden and
 * cannot be replaced. A nested converter offers the attribute names known for the bound element as
 * a fixed drop-down list in the property editor.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing.Design;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

#endregion Using directives

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Base class for all Ranorex value items.
    /// </summary>
    public abstract class GetSetValueRecordItemBase : RecordItemWithPropertyFilter
    {
        private string attributeName;

        /// <summary>Constructor.</summary>
        /// <param name="duration">Delay before executing this RecordItem</param>
        /// <param name="info">Element for this RecordItem.</param>
        /// <param name="attributeName">Attribute name.</param>
        /// <param name="comment">A comment as additional explanation for this record item.</param>
        /// <param name="owner">Owning object.</param>
        public GetSetValueRecordItemBase(Duration duration, ElementInfo info, string attributeName, string comment, RecordTable owner)
            : base(duration, info, comment, owner, null, System.Drawing.Rectangle.Empty)
        {
            Initialize(attributeName);
        }

        internal GetSetValueRecordItemBase(XmlNode node, RecordTable owner)
            : base(node, owner)
        {
            // Reads back the name that CreateXmlNode stores in the attrname attribute.
            Initialize(node["attrname"]);
        }

        protected GetSetValueRecordItemBase(GetSetValueRecordItemBase valueRecordItem)
            : base(valueRecordItem)
        {
            Initialize(valueRecordItem.attributeName);
        }

        /// <summary>
        /// The name of the attribute (i.e. "Text").
        /// </summary>
        [DisplayName("Attribute name")]
        [TypeConverter(typeof(AttributeNameConverter))]
        [MergableProperty(false)]
        public virtual string AttributeName
        {
            get { return attributeName; }
            set { attributeName = value; }
        }

        [Browsable(false)]
        public override ImageSearchProperties ImageBasedLocation
        {
            get { return base.ImageBasedLocation; }
            // The setter does nothing, so assigning any value, even null, leaves the base image
            // search properties unchanged.
            set { }
        }

        public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
        {
            XmlNode node = base.CreateXmlNode(parent, withBlobs);
            // A null name is written as an empty string, so the attribute is always written.
            string attrName = attributeName == null ? String.Empty : attributeName;
            if (this is SetValueRecordItem)
            {
                var setValueRecordItem = (this as SetValueRecordItem);
                // A set-value item that holds a date-time value is saved under the attribute name
                // Value unless its name already contains Value; for example, Text is saved as
                // Value, while SelectedValue is kept. The field itself is not changed.
                if (setValueRecordItem.DateTimeValue != null
                    && !attrName.Contains("Value"))
                {
                    attrName = "Value";
                }
            }
            node["attrname"] = attrName;
            return node;
        }

        internal override LongHash AppendChangeStateHash(LongHash hash)
        {
            // Including the name makes a change of attribute show up in the change state.
            return base.AppendChangeStateHash(hash)
                .Add(attributeName);
        }

        private void Initialize(string attributeName)
        {
            this.attributeName = attributeName;
        }

        protected class AttributeNameConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return GetStandardValuesSupportedInternal(context);
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                // Returning the same flag as the supported check makes the list exclusive, so when
                // names are offered only those names can be chosen.
                return GetStandardValuesSupportedInternal(context);
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                var valueRecordItem = context.Instance as GetSetValueRecordItemBase;
                // Without an item of this type or a bound element, an empty list is returned.
                if (valueRecordItem == null || valueRecordItem.Info == null)
                    return new StandardValuesCollection(new string[] { });

                // The owning table supplies the names for the bound element; the second argument
                // tells it whether the item is a set-value item.
                return new StandardValuesCollection(valueRecordItem.Owner.GetAttributeNamesFromInfo(
                    valueRecordItem.Info, valueRecordItem is SetValueRecordItem, true));
            }

            static bool GetStandardValuesSupportedInternal(ITypeDescriptorContext context)
            {
                var valueRecordItem = context.Instance as GetSetValueRecordItemBase;
                // Standard values are offered only when the edited object is a value record item
                // that has an element set.
                if (valueRecordItem == null || valueRecordItem.Info == null)
                    return false;

                return true;
            }
        }
    }
}
