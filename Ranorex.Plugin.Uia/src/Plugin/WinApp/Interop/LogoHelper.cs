using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Microsoft.Win32;
using NLog;
using Ranorex.Core.WinApi;
using static Ranorex.Imaging;

namespace Ranorex.Plugin.WinApp.Interop
{
	/// <summary>
	/// Image helpers.
	/// </summary>
	internal static class LogoHelper
	{
		#region Private fields

		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Infixes tried first; these image variants get the manifest background colour painted
		/// behind them.
		/// </summary>
		private static readonly string[] infixesRequiringBackColor = { ".targetsize-32", ".targetsize-16", ".scale-100" };
		/// <summary>
		/// Contrast-white variants, used only when none of the above exist, and drawn without any
		/// fill.
		/// </summary>
		private static readonly string[] infixesAlreadyHavingBackColor = { ".scale-100_contrast-white", ".contrast-white_scale-100", ".contrast-white" };
		private static readonly Color fallbackAccentColor = Color.Blue;
		#endregion

		#region Constants
		private const string AccentColorKeyName = @"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Accent";
		private const string AccentColorValueNameWindows8 = "AccentColor";
		private const string AccentColorValueNameWindows10 = "AccentColorMenu";
		#endregion

		#region Methods

		/// <summary>
		/// Gets a picture from the given win app information and the (case-sensitive) application Id it refers to.
		/// </summary>
		/// <param name="dir">The installation location of the app.</param>
		/// <param name="appNode">A wrapper object that points to an existing and selected 'Application' node in the app manifest.</param>
		/// <returns>A picture or <c>null</c>.</returns>
		/// <exception cref="IOException">There was an error accessing a file or directory.</exception>
		/// <exception cref="UnauthorizedAccessException">The caller does not have sufficient permission to access a file or directory.</exception>
		public static Image GetLogoFromVisualElements (string dir, NamespaceProbingXmlElementWrapper appNode)
		{
			Image logoImage = null;
			var veNode = appNode["VisualElements"];

			// Need to look at VisualElements in this app node to get the right logo for our app with the passed-in Id.
			if (veNode != null)
			{
				// MSDN says 'Logo' and 'SmallLogo' are obsolete and should no longer be used. But the last Sample (as of
				// SDK 10.0.10240.0) checks first for 'Square150x150Logo' and (optional) 'Square30x30Logo' and falls back
				// to 'SmallLogo' and 'Logo', in that precedence.
				string picAttrVal = veNode.GetAttribute("Logo");
				// Logo wins over Square150x150Logo. SmallLogo wins over Square30x30Logo, which
				// wins over Square44x44Logo.
				if (string.IsNullOrEmpty(picAttrVal))
					picAttrVal = veNode.GetAttribute("Square150x150Logo");

				string smallPicAttrVal = veNode.GetAttribute("SmallLogo");
				if (string.IsNullOrEmpty(smallPicAttrVal))
					smallPicAttrVal = veNode.GetAttribute("Square30x30Logo");
				if (string.IsNullOrEmpty(smallPicAttrVal))
					smallPicAttrVal = veNode.GetAttribute("Square44x44Logo");

				// Build up all attributes relating to a picture that exist.
				var logoAttrVals = new List<string>();
				// The small logo is added first, so TryGetLogo prefers it over the large one.
				if (!string.IsNullOrEmpty(smallPicAttrVal))
					logoAttrVals.Add(smallPicAttrVal);
				if (!string.IsNullOrEmpty(picAttrVal))
					logoAttrVals.Add(picAttrVal);

				logoImage = TryGetLogo(dir, logoAttrVals, infixesRequiringBackColor);

				if (logoImage != null && veNode.TryGetBackColor(out Color backColor))
				{
					// A transparent background is replaced by the user's accent colour, or blue if
					// that cannot be read.
					if (backColor == Color.Transparent)
						backColor = GetUserAccentColor() ?? fallbackAccentColor;

					// Same-size copy, filled with the background colour, then the logo is drawn on
					// top.
					Bitmap backgroundedLogo = BitmapMemoryPressure.Add(new Bitmap(logoImage));
					using (var g = Graphics.FromImage(backgroundedLogo))
					using (var b = new SolidBrush(backColor))
					{
						g.FillRectangle(b, new Rectangle(Point.Empty, backgroundedLogo.Size));
						g.DrawImage(logoImage, new Rectangle(Point.Empty, backgroundedLogo.Size));
						logoImage = backgroundedLogo;
					}
				}

				// Still null only when no first-choice variant exists; these fallback variants get
				// no fill.
				logoImage = logoImage ?? TryGetLogo(dir, logoAttrVals, infixesAlreadyHavingBackColor);
			}
			return logoImage;
		}

		/// <summary>
		/// Returns a windows 8 package logo image for the given app manifest info object.
		/// </summary>
		/// <param name="dir">Directory of the app package files.</param>
		/// <param name="package">Node of an opened, parsable app manifest.</param>
		/// <returns>A picture or <c>null</c>.</returns>
		/// <exception cref="IOException">There was an error accessing a file or directory.</exception>
		/// <exception cref="UnauthorizedAccessException">The caller does not have sufficient permission to access a file or directory.</exception>
		public static Image GetPackageLogo(string dir, NamespaceProbingXmlElementWrapper package)
		{
			Image img = null;
			var propsNode = package["Properties"];
			if (propsNode != null)
			{
				var iconNode = propsNode["Logo"];
				if (iconNode != null)
				{
					string logoFileName = iconNode.InnerText;
					if (logoFileName != null)
					{
						var logoFileNames = new[] { logoFileName };
						img = TryGetLogo(dir, logoFileNames, infixesRequiringBackColor) // preferred
							  ?? TryGetLogo(dir, logoFileNames, infixesAlreadyHavingBackColor);
					}
				}
			}
			return img;
		}

		public static Icon TryConvertLogo(Image logoImage)
		{
			// Disposes the input image on every path, so callers must not use it afterwards. Null
			// or non-Bitmap input yields null.
			var bmp = logoImage as Bitmap;
			using (bmp)
			using (logoImage)
			{
				if (bmp != null)
				{
					IntPtr hicon = IntPtr.Zero;
					try
					{
						hicon = bmp.GetHicon();
						// Cloned so the returned icon outlives the handle destroyed in finally.
						return (Icon)Icon.FromHandle(hicon).Clone();
					}
					catch (Exception ex)
					{
						logger.Warn(() => $"TryConvertLogo failed. {ex}");
					}
					finally
					{
						// Don't inspect result. Obtained icon copies will not become invalid even after destroying their handle.
						Win32.DestroyIconHandle(hicon);
					}
				}
			}

			return null;
		}
		#endregion

		#region Helper methods

		/// <summary>
		/// Returns false with Color.Empty when the attribute is missing or empty, or cannot be
		/// parsed.
		/// </summary>
		private static bool TryGetBackColor (this NamespaceProbingXmlElementWrapper ve, out Color backColor)
		{
			string backColorString = ve.GetAttribute("BackgroundColor");
			if (!string.IsNullOrEmpty(backColorString))
				try
				{
					backColor = ColorTranslator.FromHtml(backColorString);
					return true;
				}
				catch (Exception ex)
				{
					logger.Warn(() => $"Failed to convert HTML BackgroundColor '{backColorString}' to a .NET color. {ex}");
				}
			backColor = Color.Empty;
			return false;
		}

		/// <summary>
		/// Search order is each file name, then each infix, then the package folder and its en-us
		/// and images subfolders. "Assets\Logo.png" with ".scale-100" is first looked for as
		/// &lt;dir&gt;\Assets\Logo.scale-100.png. The first file found is returned.
		/// </summary>
		private static Image TryGetLogo(string dir, IEnumerable<string> logoFileNames, IEnumerable<string> infixes)
		{
			foreach (string logoFileName in logoFileNames)
			{
				string picDir = Path.GetDirectoryName(logoFileName) ?? String.Empty;

				var dirNames = new[] {
				  Path.GetFullPath(Path.Combine(dir, picDir)),
				  Path.GetFullPath(Path.Combine(dir, Path.Combine("en-us", picDir))),
				  Path.GetFullPath(Path.Combine(dir, Path.Combine("images", picDir)))
				};

				string picFileName = Path.GetFileNameWithoutExtension(logoFileName);
				string picExt = Path.GetExtension(logoFileName);
				foreach (string infix in infixes)
				{
					foreach (string dirName in dirNames)
					{
						string setting = picFileName + infix + picExt;
						string settingPath = Path.Combine(dirName, setting);
						if (File.Exists(settingPath))
							return BitmapMemoryPressure.Add (Image.FromFile(settingPath));
					}
				}
			}
			return null;
		}

		private static Color? GetUserAccentColor()
		{
			try
			{
				// The Windows 8 value name is tried before the Windows 10 one.
				var result = Registry.GetValue(AccentColorKeyName, AccentColorValueNameWindows8, null) ??
					Registry.GetValue(AccentColorKeyName, AccentColorValueNameWindows10, null);

				if (result == null)
					return default(Color?);

				int col = (int)result;
				// The DWORD holds red in the low byte, then green, blue and alpha: 0xFF112233
				// gives A=0xFF, R=0x33, G=0x22, B=0x11.
				return Color.FromArgb((int)((col & (uint)0xFF000000) >> 24), col & 0xFF, (col & 0xFF00) >> 8, (col & 0xFF0000) >> 16);
			}
			catch (Exception ex)
			{
				// A missing key or a value that is not an int ends up here and gives null.
				logger.Warn(ex, $"Failed to get accent color.");
			}
			return default(Color?);
		}
		#endregion
	} // (class LogoHelper)
}
