using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Provides the base implementation to automate Java hosted Swing UIs.
    /// </summary>
    /// <seealso cref="Ranorex.Plugin.Java" />
    /// <seealso cref="Ranorex.Plugin.JavaStringLiteralToken" />
    public abstract class JavaBaseFlavorElement : FlavorElement
    {
        internal readonly JavaProxy jp;
        internal readonly JavaObjectWrapper jow;
        internal readonly string[] clazzes;
        internal string mappedClazz;
        protected readonly FlavorElement rootContainerFlavorElement;
        protected FlavorElement containerFlavorElement;
        string shortTypeName;

        #region Const Members
        /// <summary>
        /// Matches non-empty strings made only of ASCII digits.
        /// </summary>
        internal static readonly Regex allDigits = new Regex("^[0-9]+$", RegexOptions.Compiled);
        #endregion

        #region Constructors
        internal JavaBaseFlavorElement(JavaObjectWrapper jow, FlavorElement containerFlavorElement, FlavorElement rootContainerFlavorElement)
            : base("java")
        {
            jp = jow.Proxy;
            this.jow = jow;
            this.containerFlavorElement = containerFlavorElement;
            this.rootContainerFlavorElement = rootContainerFlavorElement;
            // clazzes[0] is treated as the object's own class, the rest as its lineage.
            clazzes = jow.Lineage;
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Provides access to the wrapped Java object.
        /// </summary>
        public JavaObjectWrapper JavaObject => jow;
        #endregion

        #region FlavorElement overrides
        /// <summary>Gets a value indicating whether this element is a client rectangle.</summary>
        /// <value><c>true</c> if this element is a client rectangle; otherwise, <c>false</c>.</value>
        public override bool IsClientRectangle => false;
        #endregion

        internal string MappedClazz => mappedClazz;
        internal string ObjectClazz => clazzes[0];
        internal JavaProxy JP => jp;

        internal FlavorElement ContainerFlavorElement { get => containerFlavorElement; set => containerFlavorElement = value; }
        internal FlavorElement RootContainerFlavorElement => rootContainerFlavorElement;

        #region FlavorElement overrides
        /// <summary>
        /// Java elements are never cached, so values are always read live.
        /// </summary>
        protected internal override bool DontCache => true;
        #endregion

        #region Own Members
        /// <summary>
        /// Determines whether the wrapped object is or has the Java class named
        /// <paramref name="name"/>.
        /// </summary>
        /// <param name="name">The class name.</param>
        /// <returns>True if the class name is part of the lineage, False otherwise.</returns>
        public bool HasClazz(string name)
        {
            // Comparison ignores case, so "javax.swing.JButton" matches "JAVAX.SWING.JBUTTON".
            return Array.Exists(clazzes, s => string.Compare(s, name, StringComparison.OrdinalIgnoreCase) == 0);
        }
        #endregion

        #region FlavorElement overrides
        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
        {
            base.GetDynamicDescriptors(out attributes, out actions);

            jow.GetDynamicAttributesAndActions(attributes, actions, false);
        }

        public override object GetAttributeValue(Element element, string name)
        {
            // Built-in names are served only for elements with the "javaelement" capability;
            // everything else is read as a cascaded Java property.
            if (element.HasCapability("javaelement"))
            {
                if (name == "fulltype")
                    return clazzes[0];
                if (name == "type")
                    return GetShortTypeName();
                // For example the lineage ["a.B", "a.A"] becomes "a.B;a.A".
                if (name == "typelineage")
                    return string.Join(";", clazzes);
                if (name == "basetype")
                    return mappedClazz;
                if (name == "accessiblename")
                    return null;
                if (name == "accessibledescription")
                    return null;
                if (name == "ranorexlibversion")
                    return jow.Proxy.GetVersion();
                if (name == "javaobject")
                    return jow;
                if (name == "styleclass")
                    return null;
            }
            // Unknown names, and known names on elements without the capability, are read from the
            // Java object.
            return jow.GetPropertyCascaded(name);
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            jow.SetPropertyCascaded(name, value);
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            //handle our known actions
            if (element.HasCapability("javaelement"))
            {
                //getpropertyvalue
                if (name == "getpropertyvalue")
                {
                    AssertArgumentTypes(new[] { typeof(string) }, args, new[] { false });
                    // Only the first returned value is used; an empty result gives null.
                    var res = jow.InvokeMethod((string)args[0]);
                    if (res.Length > 0)
                        return res[0];
                    return null;
                }

                //setpropertyvalue
                if (name == "setpropertyvalue")
                {
                    AssertArgumentTypes(new[] { typeof(string), typeof(object) }, args);
                    jow.InvokeMethod((string)args[0], args[1]);
                    return null;
                }

                //invokemethod
                if (name == "invokemethod")
                {
                    // The first argument is the method name; the remaining ones are passed to the
                    // method.
                    var a = new List<Object>();
                    for (int i = 1; i < args.Length; i++)
                        a.Add(args[i]);
                    return jow.Invoke((string)args[0], a.ToArray());
                }
            }

            //call the method (which is not preferred)
            return jow.Invoke(name, args);
        }
        #endregion

        /// <summary>
        /// Gets the element lineage from the specified point.
        /// </summary>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.SearchAll;
            // Unlike the subclasses, this returns an empty list rather than null.
            return new LinkedList<FlavorElement>();
        }

        #region Protected Members
        /// <summary>
        /// Gets the short type name.
        /// </summary>
        /// <remarks>
        /// This simply gets the name after the last dot in the objects type name.
        /// </remarks>
        protected string GetShortTypeName()
        {
            if (shortTypeName == null)
            {
                // For "javax.swing.JButton" this yields "JButton"; a name without dots is returned
                // whole. The result is cached after the first call.
                var splitTypeName = clazzes[0].Split('.');
                if (splitTypeName.Length > 0)
                    // add access to last split string
                    shortTypeName = splitTypeName[splitTypeName.Length - 1];
            }
            return shortTypeName;
        }
        #endregion

        #region Debugging support
        protected override object[] GetRuntimeTokenValues()
        {
            return new object[] { "java", jow.ObjectId };
        }
        #endregion
    }
}
