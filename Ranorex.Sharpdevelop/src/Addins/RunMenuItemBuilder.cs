/*
 * Builds a toolbar split button that runs the open solution's startup project, with a drop-down
 * context menu whose whole look comes from XAML text parsed once at build time. Each time the menu
 * opens, it gets a new view model, and that view model's close request shuts the menu. Run needs
 * an open solution and throws when there is none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ICSharpCode.Core;
using ICSharpCode.Core.Presentation;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Debugging;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Project.Commands;
using Ranorex.Sharpdevelop;
using ICommand = ICSharpCode.Core.ICommand;

namespace Ranorex.Addins
{
	/// <summary>
	/// Run menu item builder.
	/// </summary>
	internal sealed class RunMenuItemBuilder : IMenuItemBuilder, ICommand
	{
		/// <summary>
		/// Gets/sets the owner
		/// </summary>
		public Object Owner { get; set; }

		/// <summary>
		/// Builds the toolbar item.
		/// </summary>
		/// <param name="codon">The codon.</param>
		/// <param name="owner">The owner.</param>
		/// <returns></returns>
		public ICollection BuildItems(Codon codon, object owner)
		{
			var toolBarSplitButton = new ToolBarSplitButton(codon, owner, new ArrayList(), codon.Conditions);
			var template = "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:controls='clr-namespace:Ranorex.Controls;assembly=Ranorex.Controls' TargetType =\"ContextMenu\">" +
						   @"<ControlTemplate.Resources>
					<ResourceDictionary>
						<ResourceDictionary.MergedDictionaries>
							<ResourceDictionary Source = ""pack://application:,,,/Ranorex.Controls.Wpf;component/themes/dark/implicittheme.xaml""/>
						</ResourceDictionary.MergedDictionaries>
					</ResourceDictionary>
				</ControlTemplate.Resources>";
			template += @"<controls:TestSequenceConfigurationView/></ControlTemplate>";

			var menu = new System.Windows.Controls.ContextMenu
			{
				Template = (ControlTemplate)XamlReader.Parse(template)
			};

			// A new view model is made on every opening, so state from an earlier opening is not
			// carried over.
			menu.Opened += (_, __) =>
			{
				var vm = new TestSequenceConfigurationViewModel();
				vm.RequestClose += (___, ____) =>
				{
					// Closing only changes IsOpen on this menu; the view model is replaced at the
					// next opening.
					menu.IsOpen = false;
				};
				menu.DataContext = vm;
			};

			toolBarSplitButton.DropDownMenu = menu;

			// The split button's own item list is an empty ArrayList, so all drop-down content
			// comes from the custom menu.
			return new[] { toolBarSplitButton };
		}

		/// <summary>
		/// The Run function runs the active solutions "Run"-function
		/// </summary>
		public void Run()
		{
			var openSolution = ProjectService.OpenSolution;

			if (openSolution == null)
			{
				throw new InvalidOperationException(
					 "This command should not be executed without an open solution!");
			}

			// Only the startup project is executed, not every project in the solution.
			ProjectUtil.ExecuteProject(openSolution.StartupProject, DebuggerService.RunWithDebugger, String.Empty);
		}

		/// <summary>
		/// It starts with an empty delegate, so raising it needs no null check.
		/// </summary>
		public event EventHandler OwnerChanged = delegate { };
	}
}
