using System;
using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Adapter of the native window capability.
	/// </summary>
	public class NativeWindow : Adapter
	{
		/// <summary>
		/// Provided for technical reasons only; use <see cref="FromElement"/>.
		/// </summary>
		protected NativeWindow()
		{
		}

		/// <summary>
		/// Creates the adapter over an existing element.
		/// </summary>
		public NativeWindow(Element element)
			: base(element)
		{
		}

		/// <summary>
		/// The window handle.
		/// </summary>
		public virtual IntPtr Handle
		{
			get { return GetAttributeValue<IntPtr>("handle"); }
		}

		/// <summary>
		/// The class name of the window.
		/// </summary>
		public virtual string Class
		{
			get { return GetAttributeValue<string>("class"); }
		}

		/// <summary>
		/// An element has to report the native window capability before this adapter can wrap it.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "nativewindow" }; }
		}

		/// <summary>
		/// Casts an element to a native window.
		/// </summary>
		public static NativeWindow FromElement(Element element)
		{
			return new NativeWindow(element);
		}

		/// <summary>
		/// Casts an element to a native window.
		/// </summary>
		public static implicit operator NativeWindow(Element element)
		{
			return new NativeWindow(element);
		}
	}
}
