using System;
using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Lets other flavors create the element (or elements) that stand for a top-level window instead of a native window element.
	/// </summary>
	public class Win32TopLevelRule
	{
		/// <summary>
		/// Returns true and the element when the handler takes the window.
		/// </summary>
		public delegate bool CreateHandler(IntPtr hwnd, out FlavorElement flavorElement);

		/// <summary>
		/// Returns true when the handler takes the window; the elements it adds stand for it.
		/// </summary>
		public delegate bool CreateMultipleHandler(IntPtr hwnd, IList<FlavorElement> flavorElements);

		/// <summary>
		/// Raised for each top-level window.
		/// </summary>
		public event CreateHandler Create;

		/// <summary>
		/// Raised for each top-level window that no <see cref="Create"/> handler took.
		/// </summary>
		public event CreateMultipleHandler CreateMultiple;

		/// <summary>
		/// Adds the elements the handlers create for the window; false when no handler takes it.
		/// </summary>
		internal bool TryCreate(IntPtr hwnd, IList<FlavorElement> flavorElements)
		{
			if (Create != null)
			{
				foreach (CreateHandler handler in Create.GetInvocationList())
				{
					FlavorElement element;
					if (handler(hwnd, out element))
					{
						if (element != null)
						{
							flavorElements.Add(element);
						}
						return true;
					}
				}
			}
			if (CreateMultiple != null)
			{
				foreach (CreateMultipleHandler handler in CreateMultiple.GetInvocationList())
				{
					if (handler(hwnd, flavorElements))
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
