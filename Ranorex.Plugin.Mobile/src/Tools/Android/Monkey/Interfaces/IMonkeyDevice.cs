using System;
using System.Collections.Generic;
using System.Drawing;

namespace Ranorex.Plugin.Mobile.Tools.Android.Monkey.Interfaces {
	/// <summary>
	/// Automation of the Android OS itself, for devices and apps that are not instrumented.
	/// </summary>
	internal interface IMonkeyDevice : IDisposable {
		Bitmap GetScreenshot();

		/// <summary>
		/// The elements on the screen, one dictionary of properties each (Id, ParentId, RealClass, RectL/T/R/B, ...).
		/// </summary>
		List<Dictionary<string, object>> GetUiTree();

		void Touch(int x, int y);

		void Swipe(int x, int y, double angle, int distance, int steps, int durationMs);

		void Press(string sequence);

		void SetText(int x, int y, string text);
	}
}
