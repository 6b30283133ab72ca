/*
 * Builds the ListView subitems that show a record item's values and arguments, and writes text
 * edited in a cell back to the item. A value bound to a variable is displayed as "$" plus the
 * variable name in the variable colour, while an unbound value is displayed as plain text. Missing
 * argument slots are padded with empty subitems tagged "(empty)".
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
namespace Ranorex.Core.Recorder
{
	internal static class RecordItemHelpers
	{
		internal static ListViewItem.ListViewSubItem CreateSubItem(ListViewItem owner, string subItemTag, string unboundValue, string bindingTarget, RecordItem item, Color variableColor)
		{
			ListViewItem.ListViewSubItem value = null;
			// With no binding target, or when the item reports no bound variable for it, the plain
			// unbound value is shown; for example, a bound variable "user" is shown as "$user".
			var varName = bindingTarget != null ? item.GetBoundVariableName(bindingTarget) : null;
			if (varName == null)
				value = new ListViewItem.ListViewSubItem(owner, unboundValue);
			else
				value = new ListViewItem.ListViewSubItem(owner, $"${varName}") { ForeColor = variableColor };
			value.Tag = subItemTag;
			return value;
		}
		internal static void UpdateRecordItemProperty<TObj, TVal>(TObj ri, string editorText, string bindableTarget, CaseInsensitiveString selectedVariable, SetPropertyDelegate<TObj, TVal> setProperty)
		where TObj : RecordItem
		{
			// A null selectedVariable means plain text was entered. The text is converted and
			// stored first, and then any existing binding is removed so that the stored value
			// takes effect.
			if (selectedVariable == null)
			{
				var val = ValueConverter.FromString<TVal>(editorText);
				setProperty(ri, val);
				if (!string.IsNullOrEmpty(bindableTarget))
					ri.Unbind(bindableTarget);
			}
			else
			{
				ri.Bind(bindableTarget, selectedVariable);
			}
		}
		internal static List<ListViewItem.ListViewSubItem> CreateArgumentSubItems(ListViewItem item, RecordItem ri, Color variableColor, int numberOfSubitems = 5)
		{
			var list = new List<ListViewItem.ListViewSubItem>();
			var iargs = ri as IArguments;
			// An item that does not implement IArguments yields an empty list, not padding.
			if (iargs != null)
			{
				// The result always has exactly numberOfSubitems entries: with 2 arguments and the
				// default of 5 slots, it holds tags iargs0, iargs1 and then three "(empty)" items,
				// and arguments past the slot count are left out.
				for (int i = numberOfSubitems, x = 0; x < i; x++)
				{
					ListViewItem.ListViewSubItem it = null;
					if (x < iargs.ArgumentCount)
					{
						var arg = iargs.Arguments[x];
						var boundToVar = arg.IsBound;
						var argText = boundToVar ? "$" + arg.BoundVariableName : arg.DisplayValue;
						it = new ListViewItem.ListViewSubItem(item, argText);
						if (boundToVar)
						{
							it.ForeColor = variableColor;
						}
						it.Tag = "iargs" + x;
					}
					list.Add(CreateItemOrEmpty(item, it));
				}
			}
			return list;
		}
		internal static ListViewItem.ListViewSubItem CreateItemOrEmpty(ListViewItem item, ListViewItem.ListViewSubItem subItem)
		{
			if (subItem != null)
				return subItem;
			return CreateEmptySubItem(item);
		}
		internal static ListViewItem.ListViewSubItem CreateEmptySubItem(ListViewItem item)
		{
			var emptyItem = new ListViewItem.ListViewSubItem(item, string.Empty)
			{
				Tag = "(empty)",
			};
			return emptyItem;
		}
		internal static string GetIArgumentsItemText(string methodName, IArguments iArgs)
		{
			if (iArgs == null)
				throw new ArgumentNullException("iArgs");
			var stringArgs = new StringBuilder("(");
			// With no arguments the text is the method name followed by " ()".
			if (iArgs.ArgumentCount > 0)
			{
				for (int x = 0; x < iArgs.ArgumentCount; x++)
				{
					var arg = iArgs.Arguments[x];
					if (x > 0)
						stringArgs.Append(", ");
					stringArgs.AppendFormat("{0} {1}", arg.ValueType.Name, arg.Name);
				}
			}
			stringArgs.Append(")");
			return string.Format("{0} {1}", methodName, stringArgs.ToString());
		}
	}
}
