/*
 * Represents the top-level Delphi window and reuses the element behaviour on the root's
 * RootElement. Four window-level attributes (version, technology, platform, language) come from
 * the DelphiRootElement's own data instead of the proxy. Its rectangle and its match against Win32
 * elements both use the handle settled when the element was created.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Core;
using Ranorex.DelphiInjector;

namespace Ranorex.Plugin
{
    public class DelphiRootFlavorElement : DelphiFlavorElement
    {
        private readonly DelphiRootElement rootElement;
        /// <summary>
        /// Set in CreateRootElement to the same settled handle that is passed as InvokeHwnd.
        /// </summary>
        private IntPtr backupHwnd;
        private DelphiRootFlavorElement(IntPtr invokeHwnd, DelphiRootElement element, DelphiInjector.IDelphiAutomation proxy, Win32FlavorElement win32Element) : base(invokeHwnd, element.RootElement, proxy, win32Element, null)
        {
            this.rootElement = element;
        }

        public static DelphiFlavorElement CreateRootElement(IntPtr invokeHwnd, DelphiRootElement element, DelphiInjector.IDelphiAutomation proxy)
        {
            var hwnd = element.RootElement.Handle;
            var win32 = CreateWin32Element(invokeHwnd, ref hwnd);
            return new DelphiRootFlavorElement(hwnd, element, proxy, win32) { backupHwnd = hwnd };
        }
        protected override object GetDelphiValue(Element element, string name)
        {
            // Names are matched case-insensitively. Any other name goes to the base lookup.
            switch (name.ToLowerInvariant())
            {
                case "delphiversion": return rootElement.Version.ToString();
                case "technology": return rootElement.Technology.ToString();
                case "delphiplatform": return rootElement.Platform.ToString();
                case "language": return rootElement.PEHeaderInfo.LanguageVersion.ToString();
            }
            return base.GetDelphiValue(element, name);
        }

        public override Rectangle ElementRectangle
        {
            get
            {
                Rectangle result;
                // The rectangle comes straight from the window at backupHwnd, not from the Delphi
                // side.
                Core.WinApi.Win32.GetWindowRect(this.backupHwnd, out result);
                return result;
            }
        }

        public override bool CanReplace(FlavorElement elem)
        {
            var win32 = elem as Win32FlavorElement;
            // A Win32 element for the same window can be replaced by this root element.
            if (win32 != null && win32.Handle == this.backupHwnd)
            {
                return true;
            }
            return base.CanReplace(elem);
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);

            // This replaces the base capabilities, so the root reports "delphiwindow" in place of
            // "delphielement". The role and preferred capability from the base call are kept.
            var caps = new List<string>(GetDefaultCapabilities()) { "delphiwindow"  };

            capabilities = caps.ToArray();
        }
    }
}
