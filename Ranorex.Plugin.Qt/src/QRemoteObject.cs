/*
 * Exposes an object in a Qt process, identified by a numeric handle, as a Ranorex remote object.
 * Property reads, writes and method calls are forwarded to an IQtBaseAutomation. The member list
 * comes from metadata fetched per handle, and a property line may carry enum data that is
 * registered with QEnumHelper before its type is converted. Enum properties therefore surface as
 * comma-separated key strings and are turned back into ints on write. GetConvertedType maps Qt
 * type names to .NET types, and properties with no match come out read-only.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex;
using Ranorex.Core.Proxy;
using Ranorex.Core;
using System.ComponentModel;
using Ranorex.Libs;
using Ranorex.QtInjector;

namespace Ranorex.Plugin
{
    [TypeConverter(typeof(RemoteObjectTypeConverter))]
    public class QRemoteObject : RemoteObject
    {
        /// <summary>
        /// Maps a Qt type name to a .NET type. QColor, QIcon, QFont, QStringList and QUrl are given
        /// as string, and QPixmap as long.
        /// </summary>
        static readonly Dictionary<string, Type> nameTypeMap;

        readonly IQtBaseAutomation qtBase;
        /// <summary>
        /// Returned unchanged as the type lineage; the constructor stores the array reference as
        /// given.
        /// </summary>
        readonly string[] lineage;

        static QRemoteObject()
        {
            nameTypeMap = new Dictionary<string, Type>();
            nameTypeMap["bool"] = typeof(bool);
            nameTypeMap["int"] = typeof(int);
            nameTypeMap["uint"] = typeof(uint);
            nameTypeMap["qlonglong"] = typeof(long);
            nameTypeMap["qulonglong"] = typeof(ulong);
            nameTypeMap["double"] = typeof(double);
            nameTypeMap["float"] = typeof(float);
            nameTypeMap["long"] = typeof(long);
            nameTypeMap["char"] = typeof(char);
            nameTypeMap["ulong"] = typeof(ulong);
            nameTypeMap["QString"] = typeof(string);
            nameTypeMap["QDateTime"] = typeof(Ranorex.DateTime);
            nameTypeMap["QRect"] = typeof(Rectangle);
            nameTypeMap["QSize"] = typeof(Size);
            nameTypeMap["QPoint"] = typeof(Point);
            nameTypeMap["QRectF"] = typeof(RectangleF);
            nameTypeMap["QSizeF"] = typeof(SizeF);
            nameTypeMap["QPointF"] = typeof(PointF);
            nameTypeMap["QColor"] = typeof(string);
            nameTypeMap["QIcon"] = typeof(string);
            nameTypeMap["QFont"] = typeof(string);
            nameTypeMap["QPixmap"] = typeof(long);
            nameTypeMap["QStringList"] = typeof(string);
            nameTypeMap["QUrl"] = typeof(string);
        }

        public QRemoteObject(long objId, string[] lineage, IQtBaseAutomation qtBase)
            : base(objId)
        {
            this.qtBase = qtBase;
            this.lineage = lineage;
        }

        public override object GetRawProperty(PropertyInfo internalProp)
        {
            var value = qtBase.GetObjectProperty((long)handle, internalProp.InternalName);
            // Only int results of a property whose type is registered as an enum are translated;
            // with A=1;B=2 a raw 3 becomes "A,B". Every other value passes through unchanged.
            if (value is int && QEnumHelper.IsEnum(internalProp.InternalType))
                return QEnumHelper.ToKey(internalProp.InternalType, (int)value);
            return value;
        }

        public override object GetRawListItem(int idx)
        {
            return null;
        }

        public override void SetRawProperty(PropertyInfo internalProp, object value)
        {
            // Enum properties accept key strings and send the OR of the matching values, and an
            // unregistered key adds nothing, so "A,Unknown" writes 1. Any other value is forwarded
            // as is.
            if(value is string && QEnumHelper.IsEnum(internalProp.InternalType))
                qtBase.SetObjectProperty((long)handle, internalProp.InternalName, QEnumHelper.ToValue(internalProp.InternalType, (string)value));
            else
                qtBase.SetObjectProperty((long)handle, internalProp.InternalName, value);
        }

        public override object InvokeRawMethod(MethodInfo method, params object[] args)
        {
            return qtBase.InvokeObjectMethod((long)handle, method.InternalName, args);
        }

        protected override string GetTechName()
        {
            return "Qt";
        }

        protected override string[] GetTypeLineage()
        {
            return lineage;
        }

        protected override void GetMethodAndPropertyInfos(List<PropertyInfo> props, List<MethodInfo> methods)
        {
            // Index 0 holds newline-separated property lines and index 1 method lines. A null
            // result leaves both lists unfilled.
            var metaData = qtBase.GetObjectMetadata((long)handle);
            if (metaData != null)
            {
                var props1 = metaData[0].Split('\n');
                foreach (var prop in props1)
                {
                    // Property lines are name#type#index, with an optional fourth field of enum
                    // data in QEnumHelper's key=value; form. Fewer than three fields make the
                    // indexing throw, and a non-numeric index makes int.Parse throw.
                    var attrs = prop.Split('#');
                    var pName = attrs[0];
                    var pType = attrs[1];
                    var ind = int.Parse(attrs[2]);
                    if (attrs.Length > 3)
                        QEnumHelper.Register(pType, attrs[3]);
                    // Must follow the registration above so that a newly seen enum type maps to
                    // string.
                    var convType = GetConvertedType(pType);

                    // A null converted type marks the property read-only and typed as object.
                    props.Add(new PropertyInfo
                    {
                        DisplayName = (CaseInsensitiveString)StringTools2.UpCaseFirst(pName),
                        InternalName = pName,
                        ReadOnly = convType == null,
                        Type = convType ?? typeof(object),
                        InternalType = pType,
                        RawPtr = new IntPtr(ind)
                    });
                }

                var methods1 = metaData[1].Split('\n');
                foreach (var method in methods1)
                {
                    // Method lines are signature#returntype, e.g. "setValue(int,QString)#". The
                    // text between the first '(' and the last character gives ["int","QString"],
                    // so the arguments are arg0 of int and arg1 of string. The display name is
                    // UpCaseFirst applied to "setValue".
                    var mparams = method.Split('#');
                    var internalName = mparams[0];
                    var InternalReturnType = mparams[1];
                    var convRetType = GetConvertedType(InternalReturnType);
                    var argsStr = internalName.Substring(internalName.IndexOf("(") + 1);
                    argsStr = argsStr.Substring(0, argsStr.Length - 1);      // trim ')' character
                    var argTypes = argsStr.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    var args = new List<ArgumentInfo>();
                    int idx = 0;
                    foreach (var argType in argTypes)
                        args.Add(new ArgumentInfo { Name = "arg" + idx++, Type = GetConvertedType(argType) ?? typeof(object), InternalType = argType });
                    // An empty return type gives a null ReturnType. An unconvertible one falls
                    // back to string, while arguments fall back to object.
                    methods.Add(new MethodInfo
                    {
                        DisplayName = (CaseInsensitiveString)StringTools2.UpCaseFirst(internalName.Substring(0, internalName.IndexOf("("))),
                        InternalName = internalName,
                        ReturnType = InternalReturnType == "" ? null : (convRetType ?? typeof(string)),
                        InternalReturnType = InternalReturnType,
                        Args = args.ToArray()
                    });
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
        }


        /// <summary>
        /// Checks in this order: a registered enum gives string, a name containing _QMLTYPE_ gives
        /// QRemoteObject, and a table hit gives its entry. Any other name starting with Q gives
        /// QRemoteObject, and everything else returns null. Because the enum check comes first, an
        /// enum whose name is also in the table still converts to string.
        /// </summary>
        private static Type GetConvertedType(string propType)
        {
            Type ret = null;
            if (QEnumHelper.IsEnum(propType))
                return typeof (string);
            if (propType.Contains("_QMLTYPE_"))
                return typeof (QRemoteObject);
            if (!nameTypeMap.TryGetValue(propType, out ret))
                if (propType.StartsWith("Q"))
                    return typeof (QRemoteObject);
            return ret;
        }
    }
}
