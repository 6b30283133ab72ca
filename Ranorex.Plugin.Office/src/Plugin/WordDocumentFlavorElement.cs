using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Microsoft.Office.Interop.Word;
using NLog;
using Ranorex.Core;
using static Ranorex.Core.Util;
using Ranorex.Core.WinApi;
using Rectangle = System.Drawing.Rectangle;

namespace Ranorex.Plugin
{
    /// <summary>
    /// A flavor element of type Word.Document.
    /// </summary>
    public partial class WordDocumentFlavorElement : WordWin32FlavorElement
    {
        private readonly Microsoft.Office.Interop.Word.Document wordDocument;
        private readonly Microsoft.Office.Interop.Word.Window wordDocumentWindow;
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The associated WordDocument object
        /// </summary>
        /// <value>
        /// The associated WordDocument object.
        /// </value>
        public Microsoft.Office.Interop.Word.Document WordDocument
        {
            get { return wordDocument; }
        }

        /// <summary>
        /// The associated WordDocumentWindow object
        /// </summary>
        /// <value>
        /// The associated WordDocumentWindow object.
        /// </value>
        public Microsoft.Office.Interop.Word.Window WordDocumentWindow
        {
            get { return wordDocumentWindow; }
        }

        /// <summary>
        /// Gets a boolean value that indicates whether the element has the focus
        /// </summary>
        public override bool HasFocus
        {
            get
            {
                using (new EnUsCultureContext())
                    return base.HasFocus &&
                        WordDocument.Application.ActiveDocument.Name == WordDocument.Name;
            }
        }

        /// <summary>
        /// Gets a boolean value that indicates whether the document is visible
        /// </summary>
        public override bool Visible
        {
            get
            {
                if (!WordDocumentWindow.Visible) return false;
                return WordDocumentWindow.Application.ActiveDocument.Name == WordDocument.Name;
            }
        }

        /// <summary>
        /// Makes sure that the element is visible.
        /// </summary>
        /// <returns>True if the element was successfully made visible;
        /// otherwise false.</returns>
        public override bool EnsureVisible()
        {
            using (new EnUsCultureContext())
            {
                WordDocument.Activate();
            }
            return true;
        }

        /// <summary>
        /// Returns the value of a given attribute.
        /// </summary>
        /// <param name="element">The element for which to query the attribute.</param>
        /// <param name="name">The name of the attribute to query.</param>
        /// <returns>An untyped object that represents the value of the attribute.</returns>
        public override object GetAttributeValue(Element element, string name)
        {
            using (new EnUsCultureContext())
                switch (name)
                {
                    case "codename":
                        return WordDocument.CodeName;
                    case "fullname":
                        return WordDocument.FullName;
                    case "name":
                        return WordDocument.Name;
                    case "path":
                        return WordDocument.Path;
                    case "isreadonly":
                        return WordDocument.ReadOnly;
                    case "saved":
                        return WordDocument.Saved;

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
            preferredCap = OfficePlugin.WordDocumentCapabilityName;
            var caps = new List<string>();
            foreach (var cap in capabilities)
                caps.Add(cap);
            caps.Add(OfficePlugin.WordDocumentCapabilityName);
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
                case "getworddocumentobject":
                    return WordDocument;
            }
            return base.InvokeAction(element, name, args);
        }
    }
}
