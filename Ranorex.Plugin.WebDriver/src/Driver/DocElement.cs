/*
 * Wraps a snapshot of one DOM element, including its child snapshots, and acts on the live page
 * element through two interfaces given at construction. Reads such as tag, id and attributes come
 * from the snapshot. Actions go through the data-rxid attribute value. Scripted actions pass it to
 * the scriptable interface. Clicks and key presses first resolve it to a WebDriver element through
 * the locatable interface. A lookup that times out because the element is gone surfaces as a stale
 * element error.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using OpenQA.Selenium;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Common.Extensions;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Libs.PerformanceLogger;
using NLog;

namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// DocElement represents a child or descendant dom element within a document.
    /// 
    /// Any given element may disappear from the dom if it is deleted e.g. when used
    /// on an invalid document which is immediately replaced by a valid one.
    /// </summary>
    internal sealed class DocElement : IDocElement
    {
        /// <summary>
        /// All click and double-click timing scopes below log under this one event id, told apart
        /// only by their text labels.
        /// </summary>
        private const int ClickPerformanceEventId = 45;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IScriptable scriptable;
        private readonly ILocatable locatable;
        private readonly DomElementData elementData;
        private readonly List<DocElement> children = new List<DocElement>();

        /// <summary>
        /// Read from the snapshot's attributes, so it stays fixed for this object's lifetime. Every
        /// script call, element lookup and IsEqual check identifies the element by this value.
        /// </summary>
        private string RxId => (string)elementData.Attributes["data-rxid"];

        /// <summary>
        /// Construct a new DocElement given element data as well as the scriptable and locatable interfaces to the document.
        /// </summary>
        /// <param name="elementData"> Element data which contains an initial snapshot of data available for the given element.</param>
        /// <param name="scriptable"> Interface scriptable to execute scripts within the associated document.</param>
        /// <param name="locatable"> Interface to locate only a specific element by its rxid.</param>
        public DocElement(DomElementData elementData, IScriptable scriptable, ILocatable locatable)
        {
            this.elementData = elementData.CheckNotNull("elementData");

            this.scriptable = scriptable.CheckNotNull("scriptable");
            this.locatable = locatable.CheckNotNull("locatable");

            // Builds the whole child subtree recursively from the snapshot once, replacing the
            // empty list from the field initializer. Later DOM changes are not reflected here.
            children = this.elementData.Children.Select(c => new DocElement(c, scriptable, locatable)).ToList();
        }

        /// <inheritdoc cref="IDocElement"/>
        public Rectangle ElementRectangle => elementData.ElementRectangle;

        /// <inheritdoc cref="IDocElement"/>
        public Opt<Name> Tag
        {
            get
            {
                // A missing or non-string tag becomes None through the as-cast.
                var tag = TryGetAttribute("tag".ToName()) as string;
                if (tag == null)
                {
                    return Opt<Name>.None;
                }
                return new Opt<Name>(tag.ToName());
            }
        }

        /// <inheritdoc cref="IDocElement"/>
        public Opt<Name> Id
        {
            get
            {
                var id = TryGetAttribute("id".ToName()) as string;
                // Unlike Tag, an empty or whitespace-only id such as "  " is treated as absent and
                // yields None.
                if (id.IsNullOrWhiteSpace())
                {
                    return Opt<Name>.None;
                }
                return id.ToName().ToOpt();
            }
        }

        /// <inheritdoc cref="IDocElement"/>
        public IEnumerable<IDocElement> Children => children;

        /// <inheritdoc cref="IDocElement"/>
        public object TryGetAttribute(Name attribute)
        {
            // The three dictionaries are passed in the order properties, Ranorex properties,
            // attributes.
            return DomElementData.TryGetFromDictionaries(attribute, elementData.Properties,
                elementData.RanorexProperties, elementData.Attributes);
        }

        /// <inheritdoc cref="IDocElement"/>
        public void Highlight(TimeSpan duration)
        {
            scriptable.HighlightElement(RxId, duration);
        }

        /// <inheritdoc cref="IDocElement"/>        
        public void PerformClick()
        {
            // Finding and clicking sit in separate timing scopes, so lookup time and click time
            // are logged apart. FindElement may throw StaleElementReferenceException before any
            // click happens.
            IWebElement webElement = null;
            using (Performance.ThreadScope(ClickPerformanceEventId, "PerformClick-find"))
            {
                webElement = FindElement(RxId);
            }
            using (Performance.ThreadScope(ClickPerformanceEventId, "PerformClick-click"))
            {
                webElement.Click();
            }
        }
        /// <inheritdoc cref="IDocElement"/>        
        public void PerformClick(Location location)
        {
            IWebElement webElement = null;
            using (Performance.ThreadScope(ClickPerformanceEventId, "PerformClick-find"))
            {
                webElement = FindElement(RxId);
            }
            using (Performance.ThreadScope(ClickPerformanceEventId, "PerformClick-click"))
            {
                try
                {
                    // If the found element goes stale before or during the click, the catch
                    // retries through a script click by rxid. That script call is not given the
                    // location.
                    webElement.Click(location);
                }
                catch (StaleElementReferenceException)
                {
                    scriptable.TryExecute(s => s.PerformClick(RxId));
                }
            }
        }

        /// <inheritdoc cref="IDocElement"/>     
        public void PerformDoubleClick()
        {
            // Same find-then-act timing split as PerformClick.
            IWebElement webElement = null;
            using (Performance.ThreadScope(ClickPerformanceEventId, "PerformClick-find"))
            {
                webElement = FindElement(RxId);
            }
            using (Performance.ThreadScope(ClickPerformanceEventId, "PerformClick-click"))
            {
                // When scriptable is not an IRemoteWebDriver, driver is null and the next call
                // throws. The catch below then handles that case too.
                var driver = scriptable as IRemoteWebDriver;
                try
                {
                    driver.ExecuteNativeAction(a => a.DoubleClick(webElement).Perform());
                }
                catch (Exception)
                {
                    // The fallback is two separate single clicks on the already found element.
                    webElement.Click();
                    webElement.Click();
                }
            }
        }

        /// <inheritdoc cref="IDocElement"/>     
        public void TouchStart()
        {
            scriptable.TryExecute(s => s.TouchStart(RxId));
        }

        /// <inheritdoc cref="IDocElement"/>     
        public void TouchEnd()
        {
            scriptable.TryExecute(s => s.TouchEnd(RxId));
        }

        /// <inheritdoc cref="IDocElement"/>
        public object GetStyle(string name)
        {
            // name must be readable. The lookup runs as a script, with null passed as TryExecute's
            // second argument.
            name.CheckIsReadable("name");
            return scriptable.TryExecute(s => s.GetStyle(RxId, name), null);
        }

        /// <inheritdoc cref="IDocElement"/>
        public void SetStyle(string name, string value)
        {
            // Both the style name and the value must be readable before the script runs.
            name.CheckIsReadable("name");
            value.CheckIsReadable("value");

            scriptable.TryExecute(s => s.SetStyle(RxId, name, value));
        }

        /// <inheritdoc cref="IDocElement"/>
        public IEnumerable<string> GetSupportedPropertiesAndAttributes()
        {
            // Names from all three dictionaries are lowercased and joined without removing
            // duplicates. For example, "id" present as both attribute and property appears twice.
            // ToList fixes the result at call time.
            return elementData.Attributes.Keys.Concat(elementData.Properties.Keys).Concat(elementData.RanorexProperties.Keys)
                .Select(x => x.ToLowerInvariant()).ToList();
        }

        /// <inheritdoc cref="IDocElement"/>
        public void EnsureVisible()
        {
            scriptable.EnsureVisible(RxId);
        }

        /// <inheritdoc cref="IDocElement"/>
        public string GetHtml()
        {
            // The as-cast turns a non-string script result into null. string.Empty is passed as
            // TryExecute's second argument.
            return scriptable.TryExecute(s => s.GetInnerHtml(RxId) as string, string.Empty);
        }

        /// <inheritdoc cref="IDocElement"/>
        public void Focus()
        {
            scriptable.TryExecute(s => s.Focus(RxId));
        }

        /// <inheritdoc cref="IDocElement"/>
        public void MoveTo(TouchEvent evt)
        {
            scriptable.TryExecute(s => s.MoveTo(RxId, evt));
        }

        /// <inheritdoc cref="IDocElement"/>
        public void SetAttribute(string name, string value)
        {
            // Only the name is checked. value is passed on unchecked, unlike SetStyle.
            name.CheckIsReadable("name");
            scriptable.TryExecute(d => d.SetAttribute(RxId, name, value));
        }

        /// <inheritdoc cref="IDocElement"/>
        public bool IsEqual(IDocElement e)
        {
            // Only other DocElement instances can match. Equality is by rxid, not by reference, so
            // two snapshots of the same page element compare equal.
            var other = e as DocElement;
            if (other == null)
            {
                return false;
            }
            return RxId == other.RxId;
        }


        /// <inheritdoc cref="IDocElement"/>
        public void PressKeys(string keySequence)
        {
            keySequence.CheckIsReadable("keySequence");
            // The sequence is translated first and then sent through the located WebDriver element
            // rather than through a script.
            var sequence = KeySequenceTranslator.Translate(keySequence);
            FindElement(RxId).SendKeys(sequence);
        }

        /// <summary>
        /// Resolves an rxid to a live WebDriver element. A timeout caused by NoSuchElementException
        /// is logged and rethrown as StaleElementReferenceException. Any other timeout propagates
        /// unchanged.
        /// </summary>
        private IWebElement FindElement(string rxId)
        {
            try
            {
                return locatable.FindElementByRxId(rxId);
            }
            catch (WebDriverTimeoutException ex) when (ex.InnerException is NoSuchElementException)
            {
                // Wrap any timeout exception when an element is no longer present in a stale element exception
                Logger.Error<WebDriverTimeoutException>("", ex);
                throw new StaleElementReferenceException(Localization.ErrorStaleElementWithOutdatedRxId);
            }
        }
    }
}
