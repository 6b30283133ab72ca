/*
 * Helps the recorder's list views find the repository binding behind a row's tag name, colour
 * alternating rows and label bound repository items. A tag of "repoitemname" treats the row's Tag
 * as the binding itself. Tags starting with "iargs" pick an argument by index from the Tag's
 * argument list, and only an argument whose value type is a repository entry is returned.
 */
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;

namespace Ranorex.Controls
{
    internal class ItemRecorderUtil
    {
		internal static readonly GetValueRecordItem.VariableNameTypeConverter VarNameConverter = new GetValueRecordItem.VariableNameTypeConverter();

		internal static IBindToRepository GetIBindToRepositoryFromTagName(ListViewItem lvItem, string tagName)
		{
			IBindToRepository retval = null;
			// A null or empty tag name, or one matching neither form, yields null.
			if (!string.IsNullOrEmpty(tagName))
			{
				if (tagName == "repoitemname")
				{
					retval = lvItem.Tag as IBindToRepository;
				}
				else
				{
					var arg = lvItem.Tag as IArguments;
					if (arg != null)
					{
						var temp = GetArgFromTagName(tagName, arg);
						if (temp != null && temp.IsValueTypeOfRepoEntry)
							retval = temp;
					}
				}
			}

			return retval;
		}

		internal static Argument GetArgFromTagName(string tagName, IArguments iArgs)
		{
			Argument retval = null;
			if (tagName.StartsWith("iargs"))
			{
				try
				{
					// Only the one character after the prefix is parsed, so "iargs3" selects
					// argument 3 and indices stop at 9. A missing or non-digit character, or an
					// index past the list, ends in the exception below.
					int index = int.Parse(tagName["iargs".Length].ToString());
					retval = iArgs.Arguments[index];
				}
				catch (Exception ex)
				{
					throw new ArgumentOutOfRangeException(tagName, ex);
				}

			}
			return retval;
		}

        /// <summary>
        /// Retrieves the bg color determined by the specified index
        /// </summary>
        /// <param name="idx">The index</param>
        internal static Color GetRowBgColor(int idx)
        {
            Color clrWhite = WinFormsThemeManager.Window.Color;
            Color clrDarkWhite = WinFormsThemeManager.DarkerWindow.Color;
            // Even rows get the window colour and odd rows the darker one. For example, idx 3
            // gives DarkerWindow, and so does -1, since its remainder is -1.
            return (idx % 2 == 0) ? clrWhite : clrDarkWhite;
        }

        internal static string CreateRepoItemNameLabel(IBindToRepository repoBinding)
        {
            RepositoryEntry entry;
            // Runs the same binding step and discards the resolved entry.
            return CreateRepoItemNameLabel(repoBinding, out entry);
        }

        /// <summary>
        /// Creates a repo item name label for the given binding.
        /// </summary>
        /// <param name="repoBinding"> The binding </param>
        /// <returns> The label </returns>
        internal static string CreateRepoItemNameLabel(IBindToRepository repoBinding, out RepositoryEntry entry)
        {
            var binding = repoBinding.BindToRepository();
            entry = binding;
            return repoBinding.RepoItemInfo.ToString();
        }
    }
}
