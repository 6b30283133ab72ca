/*
 * Builds one menu item per test suite file that belongs to a project, labelled with the file name
 * without extension and the project name in brackets. The item for the file open in the active
 * view is checked. Clicking an item opens the file whose full path was stored in its Tag.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Ranorex.Core;
using ICSharpCode.Core;
using ICSharpCode.Core.Presentation;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Sharpdevelop;
using FileService = ICSharpCode.SharpDevelop.FileService;

namespace Ranorex.Addins
{
	internal class TestSuitesMenuItemBuilder : IMenuItemBuilder
	{
		public ICollection BuildItems(Codon codon, object owner)
		{
			// Null when no view is active or the view has no file, so no item gets checked.
			var openFile = WorkbenchSingleton.Workbench.ActiveViewContent?.PrimaryFileName?.ToString();

			List<FrameworkElement> list = new List<FrameworkElement>();
			foreach (var testSuite in ProjectUtil.GetFileProjectItemsByExtension((CaseInsensitiveString)("." + FileExtensions.TestSuiteExtension)))
			{
				var project = testSuite.Project;
				if (project != null)
				{
					var itemName = System.IO.Path.GetFileNameWithoutExtension(testSuite.FileName);
					// IsChecked compares the paths as exact strings, so a path that differs only
					// in case or form leaves the item unchecked.
					var item = new System.Windows.Controls.MenuItem() {
						Header = new TextBlock() { Text = itemName + " (" + project.Name + ")" },
						Tag = testSuite.FileName,
						IsChecked = openFile == testSuite.FileName,
					};

					item.Click += OpenFile;
					list.Add(item);
				}
			}

			return list;
		}

		void OpenFile(object sender, RoutedEventArgs e)
		{
			// The path is read back from the Tag set when the item was built.
			FileService.OpenFile((string)((System.Windows.Controls.MenuItem)e.OriginalSource).Tag);
		}
	}
}
