/*
 * Wraps a MonkeyTaskScheduler so that no new work reaches it while the MonkeyLock named after the
 * scheduler's key is held. Each call first checks the lock through IsDeviceLocked, which also
 * stops the inner scheduler when the lock is held and starts it again once the lock is free. Only
 * when the lock is free is the call passed on. While locked, automation actions complete at once
 * without running, UI updates are ignored, and screenshot requests get a bitmap with the locked
 * message instead. Dispose releases the inner scheduler, the lock and that bitmap.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;

using Ranorex.Plugin.Mobile.Tools.Ios;

namespace Ranorex.Plugin.Mobile.Tools.Android.Monkey {
	sealed class MonkeyInterprocessLockWatcher : IMonkeyTaskScheduler, IDisposable {
		private readonly MonkeyLock namedLock;
		private readonly MonkeyTaskScheduler inner;
		private readonly Action<Bitmap> setScreenshot;
		private readonly string LockedErrorMessage;

		/// <summary>
		/// Created on the first screenshot request made while locked, and reused for every later
		/// one. It is disposed only in Dispose, so setScreenshot receives the same instance each
		/// time.
		/// </summary>
		private Bitmap fakeScreenshot;

		public MonkeyInterprocessLockWatcher(MonkeyTaskScheduler inner, Action<Bitmap> setScreenshot) {
			this.namedLock = new MonkeyLock(inner.GetKey());
			this.inner = inner;
			this.setScreenshot = setScreenshot;
			this.LockedErrorMessage = String.Format(MobileResources.AndroidOSDeviceLocked1A, inner.GetKey());
		}

		public void Dispose() {
			inner.Dispose();
			namedLock.Dispose();
			if (fakeScreenshot != null) {
				fakeScreenshot.Dispose();
				fakeScreenshot = null;
			}
		}

		public Task EnqueueAutomationAction(Action automationAction) {
			if (IsDeviceLocked()) {
				// Returns an already completed task, so a caller awaiting it goes on as if the
				// action had run, although it was never queued.
				return Task.FromResult(true);
			}
			return inner.EnqueueAutomationAction(automationAction);
		}

		public void SignalUpdateScreenshotIntend() {
			if (IsDeviceLocked()) {
				if (fakeScreenshot == null) {
					fakeScreenshot = DrawText(LockedErrorMessage, SystemFonts.DefaultFont, Color.Black, Color.Transparent);
				}
				// The callback gets the shared bitmap, not a copy; it is disposed when this
				// watcher is disposed.
				this.setScreenshot(fakeScreenshot);
			}
			else {
				inner.SignalUpdateScreenshotIntend();
			}
		}

		public void SignalUpdateUiIntend() {
			if (IsDeviceLocked()) {
				return;
			}
			inner.SignalUpdateUiIntend();
		}

		/// <summary>
		/// Reads the lock on every call and brings the inner scheduler's enabled flag in line with
		/// it: held and enabled means stop, free and stopped means start. Because the inner
		/// scheduler checks that flag when a queued action runs, stopping also drops actions that
		/// were queued before the lock was taken.
		/// </summary>
		private bool IsDeviceLocked() {
			bool isdevicelocked = namedLock.IsLocked();
			if (inner.IsEnabled() && isdevicelocked) {
				inner.Stop();
			}
			if (inner.IsEnabled() == false && isdevicelocked == false) {
				inner.Start();
			}
			return isdevicelocked;
		}

		/// <summary>
		/// Measures the text on a throwaway 1x1 bitmap, then draws it at the top left of a bitmap
		/// of that size, truncated to whole pixels, over the back color. The caller owns the
		/// returned bitmap.
		/// </summary>
		private Bitmap DrawText(string text, Font font, Color textColor, Color backColor) {
			// First, create a dummy bitmap just to get a graphics object.
			Bitmap img = new Bitmap(1, 1);
			Graphics drawing = Graphics.FromImage(img);

			SizeF textSize = drawing.MeasureString(text, font);
			img.Dispose();
			drawing.Dispose();

			img = new Bitmap((int)textSize.Width, (int)textSize.Height);
			drawing = Graphics.FromImage(img);

			drawing.Clear(backColor);
			Brush textBrush = new SolidBrush(textColor);

			drawing.DrawString(text, font, textBrush, 0, 0);

			drawing.Save();

			textBrush.Dispose();
			drawing.Dispose();

			return img;
		}
	}
}
