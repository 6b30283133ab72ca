/*
 * Replaces the property lists that the property grid sees for record items and their arguments. It
 * is layered over the provider that RecordItem had when this class was first used. For a
 * RecordItem instance it returns a RecordItemCustomTypeDescriptor, for an Argument a
 * RecordItemArgumentCustomTypeDescriptor, and for anything else the parent descriptor unchanged.
 * The record item descriptor adds a return variable wrapper, replaces Method or ActionName with a
 * property that carries the arguments, and wraps bindable properties with BindablePropertyWrapper.
 * It makes every property read-only when the item's owner is read-only. The argument descriptor
 * splits Value into a value wrapper and a bound variable wrapper, and shows RepoItemInfo only for
 * repository entry values. It also swaps Name and ValueType for custom descriptors.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System;

using Ranorex.Core.Recorder;


namespace Ranorex.Controls
{
    public class RecordItemBindingsDescriptionProvider : TypeDescriptionProvider
    {
        /// <summary>
        /// Read once, when the class is first used; base calls later go to this provider, not to
        /// any provider registered for RecordItem afterwards.
        /// </summary>
        private static readonly TypeDescriptionProvider defaultTypeProvider =
            TypeDescriptor.GetProvider(typeof(RecordItem));

        public RecordItemBindingsDescriptionProvider()
            : base(defaultTypeProvider)
        {}

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            // The parent descriptor is fetched first so that other instances get it back
            // unchanged.
            var parent = base.GetTypeDescriptor(objectType, instance);
            var recordItem = instance as RecordItem;
            var argument = instance as Argument;

            if (recordItem != null) return new RecordItemCustomTypeDescriptor(parent, recordItem);
            if (argument != null) return new RecordItemArgumentCustomTypeDescriptor(parent, argument);

            return parent;
        }

        /// <summary>
        /// Holds the record item that BindablePropertyWrapper.Create needs for both the item's own
        /// properties and its arguments' properties.
        /// </summary>
        public abstract class BindableCustomTypeDescriptor : CustomTypeDescriptorBase
        {
            protected readonly RecordItem recordItem;

            protected BindableCustomTypeDescriptor(ICustomTypeDescriptor parent, RecordItem recordItem) : base(parent)
            {
                this.recordItem = recordItem;
            }
        }

        public class RecordItemCustomTypeDescriptor : BindableCustomTypeDescriptor
        {
            public RecordItemCustomTypeDescriptor(ICustomTypeDescriptor parent, RecordItem recordItem) : base(parent, recordItem) {}

            public override PropertyDescriptorCollection GetProperties(PropertyDescriptorCollection defaultProperties)
            {
                // Keyed by property name, so each name ends up with one descriptor; the loop below
                // decides which one wins.
                var newPropertiesDict = new Dictionary<string, PropertyDescriptor>();
                var bindableProps = new List<string>();

                var iRV = recordItem as IReturnVariable;
                var iArgs = recordItem as IArguments;
                var userCodeRec = recordItem as UserCodeRecordItem;
                var actionRec = recordItem as InvokeActionRecordItem;
                // Fills bindableProps with the names of the properties that can be bound to
                // variables; the loop checks default properties against it.
                recordItem.GetBindableTargetNames(bindableProps);
                if (iRV != null)
                {
                    var retVarPropDescriptors = TypeDescriptor.GetProperties(typeof(IReturnVariable));
                    foreach (PropertyDescriptor retVarPropDescriptor in retVarPropDescriptors)
                    {
                        if (retVarPropDescriptor.Name == "ReturnVariable")
                        {
                            // A void-returning item gets no return variable wrapper at all.
                            if (iRV.ReturnType != typeof(void))
                            {
                                newPropertiesDict[retVarPropDescriptor.Name] = BindablePropertyWrapper.Create(recordItem, retVarPropDescriptor, BindableWrapperType.BoundVariableName, null, customDisplayName: Controls.Properties.Resources.ReturnVariable);
                            }
                        }
                        else
                        {
                            // The other IReturnVariable properties join the defaults, so the loop
                            // below treats them like any other property, including bindable
                            // wrapping.
                            defaultProperties.Add(retVarPropDescriptor);
                        }
                    }
                }

                foreach (PropertyDescriptor defaultProperty in defaultProperties)
                {
                    // Method and ActionName are replaced only for items that take arguments. If
                    // neither branch below applies, for example an invoke action whose repository
                    // entry is null, rip stays null and the property is left out entirely.
                    if (iArgs != null && (defaultProperty.Name == "Method" || defaultProperty.Name == "ActionName"))
                    {
                        RecordItemPropertyWithArguments rip = null;

                        if (userCodeRec != null)
                        {
                            rip = new RecordItemPropertyWithArguments(defaultProperty, "Method", new UserCodeRecordItemMethodConverter(userCodeRec.Owner, iArgs.IsBrowsable));
                        }
                        else if (actionRec != null && actionRec.RepoItemInfo.Entry != null)
                        {
                            // The descriptor name gets the repository entry's Id appended, so
                            // items targeting different entries get differently named descriptors.
                            rip = new RecordItemPropertyWithArguments(defaultProperty, "ActionName" + actionRec.RepoItemInfo.Entry.Id, new InvokeActionRecordItemConverter(iArgs.IsBrowsable));
                        }

                        if (rip != null)
                        {
                            newPropertiesDict[defaultProperty.Name] = rip;
                        }
                    }
                    else if (bindableProps.Contains(defaultProperty.Name))
                    {
                        // Bindable properties always take the slot, replacing anything placed
                        // earlier under the same name.
                        newPropertiesDict[defaultProperty.Name] = BindablePropertyWrapper.Create(recordItem, defaultProperty, BindableWrapperType.Main, null);
                    }
                    else if (!newPropertiesDict.ContainsKey(defaultProperty.Name))
                    {
                        // Plain properties fill only empty slots, so the ReturnVariable wrapper
                        // placed above is not replaced by a default of the same name.
                        newPropertiesDict[defaultProperty.Name] = defaultProperty;
                    }
                }

                // Read-only owners wrap every collected descriptor, including the bindable
                // wrappers and the properties that carry arguments.
                if (recordItem.Owner.IsReadOnly)
                {
                    var readOnlyPropDescriptors = new List<PropertyDescriptor>();
                    foreach (var propertyDescriptor in newPropertiesDict.Values)
                    {
                        readOnlyPropDescriptors.Add(ReadOnlyPropertyDescriptor.Create(propertyDescriptor));
                    }
                    
                    return new PropertyDescriptorCollection(readOnlyPropDescriptors.ToArray());
                }
                return new PropertyDescriptorCollection(new List<PropertyDescriptor>(newPropertiesDict.Values).ToArray());
            }
        }

        public class RecordItemArgumentCustomTypeDescriptor : BindableCustomTypeDescriptor
        {
            private readonly bool isArgRenamable;

            /// <summary>
            /// The argument's owner list's owner becomes the record item; the cast throws when that
            /// owner is not a RecordItem.
            /// </summary>
            public RecordItemArgumentCustomTypeDescriptor(ICustomTypeDescriptor parent, Argument recordItemArgument) : base(parent, (RecordItem)recordItemArgument.OwnerList.Owner)
            {
                Argument = recordItemArgument;
                // Renamability is read once here, so a later change only shows up in a descriptor
                // built afterwards.
                isArgRenamable = recordItemArgument.OwnerList.Owner.IsRenamable;
            }

            private Argument Argument { get; set; }

            public override PropertyDescriptorCollection GetProperties(PropertyDescriptorCollection defaultProperties)
            {
                var overwrittenProps = new List<PropertyDescriptor>();

                // Both flags are read once per listing, so all properties of one listing see the
                // same state.
                var isBound = Argument.IsBound;
                var isValueTypeOfRepoEntry = Argument.IsValueTypeOfRepoEntry;
                foreach (PropertyDescriptor propertyDescriptor in defaultProperties)
                {
                    if (propertyDescriptor.Name == "Value")
                    {
                        // For repository entry value types Value is left out, and RepoItemInfo
                        // stands in for it below.
                        if (!isValueTypeOfRepoEntry)
                        {
                            // When the argument is bound, this slot edits the bound default value;
                            // otherwise it edits the plain value.
                            overwrittenProps.Add(BindablePropertyWrapper.Create(recordItem, propertyDescriptor, isBound ? BindableWrapperType.BoundDefaultValue : BindableWrapperType.Value, null, targetComponent: Argument));

                            // The second descriptor from the same Value property shows the name of
                            // the bound variable.
                            overwrittenProps.Add(BindablePropertyWrapper.Create(recordItem, propertyDescriptor, BindableWrapperType.BoundVariableName, null, targetComponent: Argument));
                        }
                    }
                    else if (propertyDescriptor.Name == "RepoItemInfo")
                    {
                        if(isValueTypeOfRepoEntry)
                            overwrittenProps.Add(new RecordItemArgumentRepoItemInfoPropertyDescriptor(propertyDescriptor));
                    }
                    else if (propertyDescriptor.Name == "Name")
                    {
                        // Only a ReadOnly attribute is passed, true when the owner is not
                        // renamable; the default Name property's other attributes are not carried
                        // over.
                        overwrittenProps.Add(new RecordItemArgumentNamePropertyDescriptor(Argument,
                            new Attribute[] { new ReadOnlyAttribute(!isArgRenamable) }));
                    }
                    else if (propertyDescriptor.Name == "ValueType")
                    {
                        // ValueType keeps every attribute of the default descriptor, copied into
                        // an array for the replacement.
                        var attributes = new Attribute[propertyDescriptor.Attributes.Count];
                        propertyDescriptor.Attributes.CopyTo(attributes, 0);
                        overwrittenProps.Add(new RecordItemArgumentValueTypePropertyDescriptor(Argument, attributes));
                    }
                    else
                    {
                        overwrittenProps.Add(propertyDescriptor);
                    }
                }

                return new PropertyDescriptorCollection(overwrittenProps.ToArray());
            }

            public override TypeConverter GetConverter()
            {
                return base.GetConverter();
            }
        }
    }
}
