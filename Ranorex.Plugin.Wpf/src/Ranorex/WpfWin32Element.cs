using Ranorex.Core;
using System;
using System.Linq;

namespace Ranorex
{
    /// <summary>
    /// Represents the WPFWin32Element.
    /// </summary>
    public class WpfWin32Element : Adapter
    {
        /// <summary>Creates a default object.</summary>
        protected WpfWin32Element()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WpfWin32Element"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public WpfWin32Element(Element element)
            : base(element)
        {
        }

        /// <summary>
        /// Gets the Win32OwnerWindowLevel.
        /// </summary>
        public virtual int Win32OwnerWindowLevel
        {
            get { return GetAttributeValue<int>("win32ownerwindowlevel"); }
        }

        /// <summary>
        /// Gets the Win32ParentWindowLevel.
        /// </summary>
        public virtual int Win32ParentWindowLevel
        {
            get { return GetAttributeValue<int>("win32parentwindowlevel"); }
        }

        /// <summary>
        /// Gets the WpfNative.
        /// </summary>
        public virtual bool WpfNative
        {
            get { return GetAttributeValue<bool>("wpfnative"); }
        }

        /// <summary>
        /// Gets the list of capabilities the element needs to have to recognize this adapter.
        /// </summary>
        protected override string[] RequiredCapabilities
        {
            get { return new string[] {
				"wpfwin32element"}; }
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="System.String"/> to <see cref="WpfWin32Element"/>.
        /// </summary>
        /// <param name="path">The ranorex path of the element.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator WpfWin32Element (string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an adapter for the element identified by the given ranorex path.
        /// </summary>
        /// <param name="path">The ranorex path of the element.</param>
        /// <returns>
        /// An adapter for the corresponding element.
        /// </returns>
        public static WpfWin32Element FromPath(string path)
        {
        	return new WpfWin32Element(Element.FromPath(path));
        }
        /// <summary>
        /// Performs an implicit conversion from <see cref="Element"/> to <see cref="WpfWin32Element"/>.
        /// </summary>
        /// <param name="element">The <see cref="Element"/> on which to base the conversion.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator WpfWin32Element (Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an adapter for the given Element instance. It does not identify the element, 
        /// but forwards all calls to it (as opposed to <see cref="FromPath"/>).
        /// </summary>
        /// <param name="element">The element instance to be wrapped by the adapter.</param>
        /// <returns>
        /// An adapter for the corresponding element.
        /// </returns>
        public static WpfWin32Element FromElement(Element element)
        {
            return new WpfWin32Element(element);
        }
    }
}
