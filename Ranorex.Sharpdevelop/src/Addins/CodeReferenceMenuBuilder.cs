/*
 * Builds context-menu entries for a class or member picked in the class browser or from a
 * bookmark. BuildItems takes the IClass or IMember from the owner, wraps it in a type or member
 * resolve result, and passes it to the abstract BuildSubmenu, which subclasses use to append WPF
 * items. The WinForms BuildSubmenu reuses BuildItems and turns each WPF MenuItem into a
 * ToolStripMenuItem.
 */
using ICSharpCode.Core;
using ICSharpCode.Core.Presentation;
using ICSharpCode.Core.WinForms;
using ICSharpCode.SharpDevelop.Bookmarks;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui.ClassBrowser;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using MenuItem = System.Windows.Controls.MenuItem;
namespace Ranorex.Addins;

public abstract class CodeReferenceMenuBuilder : IMenuItemBuilder, ISubmenuBuilder
{
	protected CodeReferenceMenuBuilder()
	{
	}

	public ICollection BuildItems(Codon codon, object owner)
	{
		List<object> resultItems = new List<object>();
		ResolveResult resolveResult = null;
		IMember member = null;
		IClass cls = null;
		// An owner of any other type leaves both member and class null, so no resolve result is
		// made and an empty array is returned.
		if (owner is ClassNode)
		{
			cls = ((ClassNode)owner).Class;
		}
		else if (owner is MemberNode)
		{
			member = ((MemberNode)owner).Member;
		}
		else if (owner is ClassBookmark)
		{
			cls = ((ClassBookmark)owner).Class;
		}
		else if (owner is ClassMemberBookmark)
		{
			member = ((ClassMemberBookmark)owner).Member;
		}
		if (member != null)
		{
			resolveResult = new MemberResolveResult(((IEntity)member).DeclaringType, member, member);
		}
		else if (cls != null)
		{
			resolveResult = new TypeResolveResult(cls, (IMember)null, cls);
		}
		if (resolveResult != null)
		{
			BuildSubmenu(resolveResult, resultItems);
		}
		return resultItems.ToArray();
	}

	public ToolStripItem[] BuildSubmenu(Codon codon, object owner)
	{
		// Entries that are not WPF MenuItems are dropped in this WinForms path.
		return BuildItems(codon, owner).OfType<System.Windows.Controls.MenuItem>().Select<System.Windows.Controls.MenuItem, ToolStripItem>(delegate(System.Windows.Controls.MenuItem i)
		{
			System.Windows.Controls.MenuItem wpfItem = i;
			ToolStripMenuItem mi = new ToolStripMenuItem(wpfItem.Header as string);
			// The captured WPF item gets its Click event raised, so its handlers run. A Header
			// that is not a string yields a null menu text.
			mi.Click += (object sender, EventArgs e) => wpfItem.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.MenuItem.ClickEvent));
			return mi;
		}).ToArray();
	}

	protected abstract void BuildSubmenu(ResolveResult rr, List<object> resultItems);
}
