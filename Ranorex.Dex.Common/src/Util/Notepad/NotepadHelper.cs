using System.Diagnostics;
using System.IO;

namespace Ranorex.Dex.Common.Util.Notepad
{
	/// <summary>
	/// Shows a longer text to the user in Notepad.
	/// </summary>
	public static class NotepadHelper
	{
		/// <summary>
		/// Writes the text to a temporary file named after the title and opens it.
		/// </summary>
		public static void ShowMessage(string message, string title)
		{
			var invalid = Path.GetInvalidFileNameChars();
			var name = string.Concat((title ?? "message").Split(invalid)) + ".txt";
			var file = Path.Combine(Path.GetTempPath(), name);
			File.WriteAllText(file, message);
			Process.Start("notepad.exe", "\"" + file + "\"");
		}
	}
}
