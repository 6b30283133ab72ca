/*
 * Exposes the instance fields and properties of one target object as named string variables.
 * GetValue and SetValue resolve a name through GetFieldOrProperty, which returns an
 * IFieldOrPropertyInfo wrapper bound to the target, and ValueConverter turns values into strings
 * and back. Objects implementing an interface named IPythonObject are first searched through
 * TypeDescriptor properties, and then through reflection, properties before fields. Read failures
 * are logged and yield null, while write failures become DataException unless the caller
 * suppresses them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Ranorex.Core.Reporting;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Data provider that uses the global application via reflections for data provisioning
    /// </summary>
    class ReflectionDataProvider : IDataProvider
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="targetInstance">The target object instance to use for data provisioning.</param>
        public ReflectionDataProvider(object targetInstance)
        {
            // Stored without a check; every lookup calls GetType on it, so with a null target
            // reads log a warning and return null.
            this.targetInstance = targetInstance;
        }

        /// <summary>
        /// Returns a collection of all variable names.
        /// </summary>
        public ICollection<CaseInsensitiveString> VariableNames
        {
            // A new empty list on each call, so no names are ever listed; variables are only
            // resolved by name on demand.
            get { return new List<CaseInsensitiveString>(); }
        }

        /// <summary>
        /// Returns the current value for the specified variable name.
        /// </summary>
        /// <param name="variableName">Name of the variable for which to get the value.</param>
        /// <returns>The string representation of the current value of the requested variable.</returns>
        public virtual string GetValue(CaseInsensitiveString variableName)
        {
            // This check sits outside the try block, so a null name throws to the caller instead
            // of being logged.
            if (variableName == null)
                throw new ArgumentNullException("variableName");

            try
            {
                // A getter is required for reads, but a setter is not.
                IFieldOrPropertyInfo fieldOrPropertyInfo = GetFieldOrProperty(variableName.ToString(), true, false);
                // A missing or unreadable member falls through to the same null result as a failed
                // read.
                if (fieldOrPropertyInfo != null)
                    return ValueConverter.ToString(fieldOrPropertyInfo.GetValue());
            }
            catch (Exception ex)
            {
                // The lambda delays building the message until NLog has decided the warning will
                // be written.
                logger.Warn(() => "Failed to get value of variable '" + variableName + "' via reflections. " + ex);
            }
            return null;
        }

        /// <summary>
        /// Sets the current value for the specified variable name.
        /// </summary>
        /// <param name="variableName">Name of the variable for which to set the value.</param>
        /// <param name="value">The new value of this variable.</param>
        public virtual void SetValue(CaseInsensitiveString variableName, string value)
        {
            // Failures throw by default.
            SetValue(variableName, value, true);
        }

        /// <summary>
        /// Sets the current value for the specified variable name.
        /// </summary>
        /// <param name="variableName">Name of the variable for which to set the value.</param>
        /// <param name="value">The new value of this variable.</param>
        /// <param name="exceptionOnFail">True if an exception should be thrown on error, else false.</param>
        public void SetValue(CaseInsensitiveString variableName, string value, bool exceptionOnFail)
        {
            if (variableName == null)
                throw new ArgumentNullException("variableName");

            try
            {
                // A setter is required here, but a getter is not.
                IFieldOrPropertyInfo fieldOrPropertyInfo = GetFieldOrProperty(variableName.ToString(), false, true);
                if (fieldOrPropertyInfo != null)
                {
                    // A conversion failure raising InvalidCastException is handled by the first
                    // catch, which reports the conversion problem.
                    object newValue = ValueConverter.FromString(value, fieldOrPropertyInfo.GetFieldOrPropertyType());
                    fieldOrPropertyInfo.SetValue(newValue);
                }
                else
                    throw new DataException("Field or property not found or not writeable.");
            }
            catch (InvalidCastException ex)
            {
                // InvalidCastException must be caught before Exception, or the general handler
                // would hide the conversion message.
                if (exceptionOnFail)
                    throw new DataException("Failed to convert value '" + value + "' of variable '" + variableName + "' to the required type.", ex);
            }
            catch (Exception ex)
            {
                if (exceptionOnFail)
                    throw new DataException("Failed to set value '" + value + "' to variable '" + variableName + "'.", ex);
            }
        }

        #region Private Members
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        protected readonly object targetInstance;

        /// <summary>
        /// IgnoreCase lets "username" match UserName; only instance members are searched, so static
        /// members are never found.
        /// </summary>
        private static readonly BindingFlags getMemberFlags =
            BindingFlags.Public |
            BindingFlags.NonPublic |
            BindingFlags.IgnoreCase |
            BindingFlags.Instance;

        public interface IFieldOrPropertyInfo
        {
            Type GetFieldOrPropertyType();
            object GetValue();
            void SetValue(object value);
        }

        private class FieldOrPropertyInfo : IFieldOrPropertyInfo

        {
            public FieldOrPropertyInfo(object obj, FieldInfo field, PropertyInfo property)
            {
                this.obj = obj;
                this.field = field;
                this.property = property;
            }

            public Type GetFieldOrPropertyType()
            {
                // GetFieldOrProperty always supplies exactly one of property and field, so this
                // branch picks whichever was found.
                if (property != null)
                    return property.PropertyType;
                else
                    return field.FieldType;
            }

            public object GetValue()
            {
                if (property != null)
                    return property.GetValue(obj, null);
                else
                    return field.GetValue(obj);
            }

            public void SetValue(object value)
            {
                if (property != null)
                    property.SetValue(obj, value, null);
                else
                    field.SetValue(obj, value);
            }

            private readonly object obj;
            private readonly FieldInfo field;
            private readonly PropertyInfo property;
        }
        private class PropertyDescriptorInfo : IFieldOrPropertyInfo
        {
            public PropertyDescriptorInfo(object obj, PropertyDescriptor prop)
            {
                this.obj = obj;
                this.prop = prop;
            }

            public Type GetFieldOrPropertyType()
            {
                return prop.PropertyType;
            }

            public object GetValue()
            {
                return prop.GetValue(obj);
            }

            public void SetValue(object value)
            {
                prop.SetValue(obj, value);
            }

            private readonly object obj;
            private readonly PropertyDescriptor prop;
        }

        private IFieldOrPropertyInfo GetFieldOrProperty(string variableName, bool checkReadable, bool checkWriteable)
        {
            Type type = targetInstance.GetType();

            // The interface is matched by its simple name only.
            if (type.GetInterface("IPythonObject") != null)
            {
                var propDescriptors = TypeDescriptor.GetProperties(targetInstance);
                // An exact-case match wins, and case is ignored only as a fallback, so with both
                // "Name" and "name" present, "Name" resolves to Name.
                PropertyDescriptor propDesc = propDescriptors.Find(variableName, ignoreCase: false) ??
                                              propDescriptors.Find(variableName, ignoreCase: true);
                // Readability is not checked on this path; a read-only or missing descriptor falls
                // through to the reflection lookup below.
                if (propDesc != null && (!checkWriteable || !propDesc.IsReadOnly))
                {
                    return new PropertyDescriptorInfo(targetInstance, propDesc);
                }
            }

            PropertyInfo propertyInfo = null;
            FieldInfo fieldInfo = null;
            MemberInfo[] members = type.GetMember(variableName, MemberTypes.Property, getMemberFlags);
            // The cast is valid because GetMember was filtered to properties; several candidates
            // can appear when case is ignored.
            foreach (PropertyInfo item in members)
            {
                // Passing true to GetGetMethod and GetSetMethod counts non-public accessors as
                // well.
                if (checkReadable && item.GetGetMethod(true) == null)
                    continue;
                if (checkWriteable && item.GetSetMethod(true) == null)
                    continue;
                // Indexers such as Item need arguments, so they cannot serve as a plain variable.
                if (item.GetIndexParameters().Length > 0)
                    continue;
                propertyInfo = item;
                break;
            }
            // Fields are only searched when no suitable property exists.
            if (propertyInfo == null)
            {
                members = type.GetMember(variableName, MemberTypes.Field, getMemberFlags);
                // Read-only fields are skipped for writes; reads take the first field with the
                // matching name, because fields are always readable.
                if (checkWriteable)
                {
                    foreach (FieldInfo item in members)
                    {
                        if (item.IsInitOnly)
                            continue;
                        fieldInfo = item;
                        break;
                    }
                }
                else
                {
                    if (members.Length > 0)
                        fieldInfo = (FieldInfo)members[0];
                }
                if (fieldInfo == null)
                    return null;
            }

            // Exactly one of fieldInfo and propertyInfo is non-null at this point.
            return new FieldOrPropertyInfo(targetInstance, fieldInfo, propertyInfo);
        }
        #endregion
    }
}
