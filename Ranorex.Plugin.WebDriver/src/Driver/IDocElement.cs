/*
 * Describes one DOM element inside a document: its rectangle, optional tag and id, and its child
 * elements, plus operations to read and write attributes and styles, click, touch, press keys,
 * focus, scroll into view and highlight. Tag and Id are Opt values, so an element can report
 * neither; the flavor wrapper drops children without a tag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Common.Types;
using Ranorex.Core.Recorder.Touch;

namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// A child or descendant dom element within a document.
    /// </summary>
    internal interface IDocElement
    {
        Rectangle ElementRectangle { get; }
        Opt<Name> Tag { get; }
        Opt<Name> Id { get; }
        IEnumerable<IDocElement> Children { get; }

        object TryGetAttribute(Name attribute);
        void Highlight(TimeSpan duration);
        void PerformClick();
        void PerformClick(Location location);
        void PerformDoubleClick();
        void TouchStart();
        void TouchEnd();
        object GetStyle(string name);
        void SetStyle(string name, string value);
        IEnumerable<string> GetSupportedPropertiesAndAttributes();
        void EnsureVisible();
        string GetHtml();
        void Focus();
        void MoveTo(TouchEvent evt);
        void SetAttribute(string name, string value);
        /// <summary>
        /// The flavor wrapper's IsEqual relies on this comparison, not on reference identity of the
        /// element objects.
        /// </summary>
        bool IsEqual(IDocElement e);
        void PressKeys(string keySequence);
    }
}
