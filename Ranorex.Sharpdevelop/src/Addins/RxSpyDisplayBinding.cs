/*
 * Lets the workbench open Ranorex snapshot files by loading them into the Spy main view instead of
 * opening a document view.
 */
using System;
using System.IO;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
	internal class RxSpyDisplayBinding : IDisplayBinding
	{
		/// <inheritdoc />
		public bool CanCreateContentForFile(string fileName)
		{
			string extension = Path.GetExtension(fileName);
			// Matching here ignores case, while IsPreferredBindingForFile compares the extension
			// case-sensitively.
			return ("." + FileExtensions.SnapshotExtension).Equals(extension, StringComparison.OrdinalIgnoreCase);
		}

		/// <inheritdoc />
		public IViewContent CreateContentForFile(OpenedFile file)
		{
			try
			{
				SpyService.GetMainView().ElementTree.LoadSnapshotFromFile(file.FileName);
				SpyService.ShowMainView();
			}
			catch (Exception ex)
			{
				MessageService.ShowError("Failed to load Ranorex snapshot file. " + ExceptionHelper.GetExceptionFullMessage(ex));
			}
			// Null is returned whether loading succeeds or fails, so no workbench view is created;
			// a failure shows the full exception message in an error dialog.
			return null;
		}

		/// <inheritdoc />
		public bool IsPreferredBindingForFile(string fileName)
		{
			return Path.GetExtension(fileName) == "." + FileExtensions.SnapshotExtension;
		}

		/// <inheritdoc />
		public double AutoDetectFileContent(string fileName, Stream fileContent, string detectedMimeType)
		{
			return 1.0;
		}
	}
}
