/*
 * Ranks each Ranorex role by how strongly it should be chosen as a group's role, mapping roles
 * onto Preference classes plus priority offsets.
 */
using System;
using Ranorex.Plugin.Wpf.Core.Roles;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
	internal sealed class RoleEvaluator : IRolePreference
	{
		public static readonly Preference PreferIgnore = new Preference(PreferenceClass.PreferIgnore, -1);
		public static readonly Preference Ambiguous = new Preference(PreferenceClass.Ambiguous, 0);
		public static readonly Preference PreferSolitude = new Preference(PreferenceClass.PreferSolitude, 1);
		/// <summary>
		/// PreferSolitude plus 2 gives priority 3; interactive controls add 10 more (13) and
		/// Foreign adds 20 (23), so within the Solitude class Foreign ranks highest, then controls
		/// such as Button, then roles such as Text at 3, then Form or List at 1.
		/// </summary>
		public static readonly Preference PreferSolitudeAndHitMe = PreferSolitude.AddPriority(2);
		
		public static readonly IRolePreference Instance = new RoleEvaluator();
		
		public Preference GetPreference(RanorexRole role)
		{
			switch (role)
			{
				case RanorexRole.Decorator:
					// Priority -1 minus 10 gives -11, below Unknown at -1, so Decorator is the
					// least wanted role.
					return PreferIgnore.AddPriority(-10);

				case RanorexRole.Unknown:
					return PreferIgnore;
				
				case RanorexRole.Container:
					return Ambiguous;
				
				case RanorexRole.Desktop:
				case RanorexRole.Form:
                case RanorexRole.Host:
				case RanorexRole.List:
				case RanorexRole.Picture:
				case RanorexRole.TabPageList:
				case RanorexRole.Tree:
					return PreferSolitude;

				case RanorexRole.MenuBar:
				case RanorexRole.StatusBar:
				case RanorexRole.Table:
				case RanorexRole.Text:
				case RanorexRole.ToolBar:
					return PreferSolitudeAndHitMe;
					
				case RanorexRole.Button:
				case RanorexRole.Cell:
				case RanorexRole.CheckBox:
				case RanorexRole.Column:
				case RanorexRole.ComboBox:
				case RanorexRole.ContextMenu:
				case RanorexRole.DateTime:
				case RanorexRole.Grip:
				case RanorexRole.Indicator:
				case RanorexRole.Link:
				case RanorexRole.ListItem:
				case RanorexRole.MenuItem:
				case RanorexRole.ProgressBar:
				case RanorexRole.RadioButton:
				case RanorexRole.Row:
				case RanorexRole.ScrollBar:
				case RanorexRole.Separator:
				case RanorexRole.Slider:
				case RanorexRole.TabPage:
				case RanorexRole.TitleBar:
				case RanorexRole.ToolTip:
				case RanorexRole.TreeItem:
					return PreferSolitudeAndHitMe.AddPriority(10);
					
				case RanorexRole.Foreign:
					return PreferSolitudeAndHitMe.AddPriority(20);
					
				default:
					// Any enum value not handled above throws here instead of receiving a default
					// preference.
					throw new ArgumentOutOfRangeException("role", "RanorexRole " + role + " is unknown to priority evaluator.");
			}
		}
	}
}
