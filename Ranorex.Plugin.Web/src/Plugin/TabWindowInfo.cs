using System;

namespace Ranorex.Plugin
{
	/// <summary>
	/// This class contains information about a browser tab. Instances are provided by implementations
	/// of SessionWrapper.GetActiveTabsInfo().
	/// </summary>
	[Serializable]
	public class TabWindowInfo
	{
		/// <summary>The unique tab id</summary>
		public readonly int Id;

		/// <summary>The tab width</summary>
		public readonly int Width;

		/// <summary>The tab height</summary>
		public readonly int Height;

		/// <summary>True if the tab is selected, false if not</summary>
		public readonly bool Selected;

		/// <summary>The index of the tab in the tabbrowser</summary>
		public readonly int Index;

		/// <summary>The url currently displayed by the tab</summary>
		public readonly string Url;

		/// <summary>The title of the page currently displayed by the tab</summary>
		public readonly string Title;

		/// <summary>The value of the status bar message currently displayed by the tab</summary>
		public readonly string Status;

		/// <summary>The id of the window containing the tab</summary>
		public readonly int WindowId;

		/// <summary>True if the window containing the tab is focused</summary>
		public readonly bool WindowFocused;

		/// <summary>The top offset of the window containing the tab</summary>
		public readonly int WindowTop;

		/// <summary>The left offset of the window containing the tab</summary>
		public readonly int WindowLeft;

		/// <summary>The width of the window containing the tab</summary>
		public readonly int WindowWidth;

		/// <summary>The height of the window containing the tab</summary>
		public readonly int WindowHeight;

		/// <summary>The window handle of the main browser window that contains the tab.</summary>
		public readonly IntPtr OwnerHwnd;

		/// <summary>The version of the browser. This is required by IE.</summary>
		public readonly string BrowserVersion;

		/// <summary>
		/// Constructor of TabWindowInfo
		/// </summary>
		/// <param name="id">The unique id</param>
		/// <param name="index">the index of the tab</param>
		/// <param name="selected">True if this tab is selected, false if not</param>
		/// <param name="url">The URL currently displayed by this tab</param>
		/// <param name="title">The title of the document displayed by this tab</param>
		/// <param name="status">The status message asociated with this tab</param>
		/// <param name="browserVersion">The version of the browser</param>
		/// <param name="width">The tab width</param>
		/// <param name="height">The tab height</param>
		/// <param name="windowId">the id of the window containing the tab</param>
		/// <param name="windowFocused">whether or not the window containing the tab is focused</param>
		/// <param name="windowTop">window top coordinate of the window containing the tab</param>
		/// <param name="windowLeft">window left coordinate of the window containing the tab</param>
		/// <param name="windowWidth">width of the window containing the tab</param>
		/// <param name="windowHeight">height of the window containing the tab</param>
		/// <param name="ownerHwnd">browser window handle of the window containing the tab</param>
		public TabWindowInfo(int id, int index, bool selected, string url, string title,
			string status, string browserVersion, int width, int height,
			int windowId, bool windowFocused,
			int windowTop, int windowLeft, int windowWidth, int windowHeight,
			IntPtr ownerHwnd)
		{
			Id = id;
			Index = index;
			Selected = selected;
			Url = url;
			Title = title;
			Status = status;
			BrowserVersion = browserVersion;
			WindowId = windowId;
			WindowFocused = windowFocused;
			WindowTop = windowTop;
			WindowLeft = windowLeft;
			WindowWidth = windowWidth;
			WindowHeight = windowHeight;
			OwnerHwnd = ownerHwnd;
			Width = width;
			Height = height;
		}

		/// <summary>
		/// Compare another TabWindowInfo with this instance
		/// </summary>
		/// <param name="obj">The other TabWindowInfo object</param>
		/// <returns>True if this instance and the other one represent the same tab, false otherwise</returns>
		public override bool Equals(object obj)
		{
			TabWindowInfo that = obj as TabWindowInfo;
			if (that == null)
				return false;

			return (that.Id == Id &&  that.Index == Index && that.Url == Url && that.OwnerHwnd == OwnerHwnd && that.Selected == Selected);
		}

		/// <summary>
		/// Provide a has code that is equal for the same tab
		/// </summary>
		public override int GetHashCode()
		{
			return Id.GetHashCode() ^ WindowId.GetHashCode() ^ OwnerHwnd.GetHashCode() ^ Url.GetHashCode();
		}
	}
}
