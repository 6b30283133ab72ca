using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ranorex.Core;
using Microsoft.Office.Interop.Word;
using static Ranorex.Core.Util;

namespace Ranorex.Plugin
{
    /// <summary>
    /// A flavor element of the type Word.Application.
    /// </summary>
    public class WordApplicationFlavorElement : WordWin32FlavorElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WordApplicationFlavorElement"/> class, for 
        /// a word application belonging to the speciefied handle.
        /// </summary>
        /// <param name="handle"></param>
        public WordApplicationFlavorElement(IntPtr handle)
            : base(handle)
        {
        }

        /// <summary>
        /// Determines whether a given flavor element can replace this flavor element.
        /// </summary>
        /// <param name="elem">An element.</param>
        /// <returns>
        /// True if the element can replace this element, false otherwise.
        /// </returns>
        public override bool CanReplace(FlavorElement elem)
        {
            var winElem = elem.AsEquivalentWin32FlavorElement();
            if (winElem != null && winElem.Handle == Handle)
                return true;
            return base.CanReplace(elem);
        }

        /// <summary>
        /// Returns the value of a given attribute.
        /// </summary>
        /// <param name="element">The element for which to query the attribute.</param>
        /// <param name="name">The name of the attribute to query.</param>
        /// <returns>An untyped object that represents the value of the attribute.</returns>
        public override object GetAttributeValue(Element element, string name)
        {
            if (element.Role == Role.Form)
            {
                using (new EnUsCultureContext())
                    switch (name)
                    {
                        case "caption":
                            return WordApp.Caption;

                        case "name":
                            return WordApp.Name;

                        case "ready":
                            try
                            {
                                return OfficePlugin.GetObjectBoolProp(WordApp, "Ready");
                            }
                            catch
                            {
                                return false;
                            }
                        case "version":
                            return WordApp.Version;
                    }
            }
            return base.GetAttributeValue(element, name);
        }

        /// <summary>
        /// Returns the preferred capability for a given element.
        /// </summary>
        /// <param name="parent">The parent whose preferred role to retrieve.</param>
        /// <param name="role">The preferred role to use for the element.</param>
        /// <param name="capabilities">The capabilities to use for the element.</param>
        /// <param name="preferredCap">The preferred capability of the element.</param>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);
            var caps = new List<string>();
            foreach (var cap in capabilities)
                caps.Add(cap);
            caps.Add(OfficePlugin.WordAppCapabilityName);
            capabilities = caps.ToArray();
        }

        /// <summary>
        /// Invokes a generic action on the element.
        /// </summary>
        /// <param name="element">The element for which to invoke an action.</param>
        /// <param name="name">The name of the action to invoke.</param>
        /// <param name="args">An array containing the action's arguments.</param>
        /// <returns>The action's return value.</returns>
        public override object InvokeAction(Element element, string name, params object[] args)
        {
            switch (name)
            {
                case "getwordapplicationobject":
                    return WordApp;
            }
            return base.InvokeAction(element, name, args);
        }
    }
}
