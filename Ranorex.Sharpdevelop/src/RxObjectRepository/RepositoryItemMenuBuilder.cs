/*
 * Adds repository navigation to the code editor's context menu for members that map to repository
 * entries. RepositoryItemMenuBuilder looks for a repository entry id on each resolved member. When
 * it finds one, it wraps the member and the id in a RepositoryMemberContext, and that context's
 * click handlers find the member's repository editor, select the entry and, on request, highlight
 * the element. JumpToRepoCommand offers the same jump for the symbol under the text caret. It is
 * enabled only while the caret resolves to a non-empty entry id.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Sharpdevelop;
using Ranorex.Addins;
using Ranorex.Controls;
using Ranorex.Controls.Infrastructure.Extensions;

using Application = System.Windows.Application;
using ResolveResult = ICSharpCode.SharpDevelop.Dom.ResolveResult;

namespace RxObjectRepository
{
    public class RepositoryMemberContext
    {
        public RepositoryMemberContext(MemberResolveResult mrr, System.Guid id)
        {
            MemberResolveResult = mrr;
            Id = id;
        }

        /// <summary>
        /// The entry id read from the resolved member; it need not be a key of the repository
        /// itself, in which case GoToRepoItem treats it as an image reference.
        /// </summary>
        public System.Guid Id { get; private set; }
        public MemberResolveResult MemberResolveResult { get; private set; }

        /// <summary>
        /// The entry is selected first so that HighlightSelectedElement acts on it; without a
        /// repository editor for the member, nothing happens.
        /// </summary>
        public void HighlightRepoItem()
        {
            var re = GetRepositoryEditorFromContext();
            if (re != null) {
                GoToRepoItem();
                re.HighlightSelectedElement();
            }
        }

        public void GoToRepoItem()
        {
            var re = GetRepositoryEditorFromContext();
            string refName = null;
            if(re != null) {
                var entry = re.Repository[Id];

                // If the entry could not be found by the id, the member may refer to an image of its declaring item;
                // in that case select the declaring item together with the image name
                if (entry == null)
                {
                    // If the declaring type has no entry id, or its entry is missing too, entry
                    // stays null and nothing is selected.
                    System.Guid declaringId;
                    if (RepositoryCodeDomUtil.TryGetRepoEntryId(MemberResolveResult.ResolvedMember.DeclaringType, out declaringId))
                        entry = re.Repository[declaringId];
                    if (entry != null)
                        refName = entry.GetImageName(this.Id.ToString());
                }
                if (entry != null) {
                    re.SelectRepositoryItem(entry, refName, false);
                }
            }
        }

        /// <summary>
        /// Callers check the result for null and then do nothing.
        /// </summary>
        private RepositoryEditor GetRepositoryEditorFromContext()
        {
            return RepositoryUtil.GetRepositoryEditorForIEntity(MemberResolveResult.ResolvedMember);
        }
    }
    
    class JumpToRepoCommand : System.Windows.Input.ICommand
    {
        public bool CanExecute(object parameter)
        {
            // Guid.Empty means no repository entry at the caret, so the command, and with it the
            // F12 binding registered at startup, is disabled there.
            return RepositoryUtil.GetRepoEntryIdFromCurrentCaretPosition() != System.Guid.Empty;
        }

        public void Execute(object parameter)
        {
            // Only text editor views are handled, so for other active views nothing happens; the
            // caret offset is resolved and the result is passed to OpenRepositoryView.
            var textEditorProvider = WorkbenchSingleton.Workbench.ActiveViewContent as ICSharpCode.SharpDevelop.Editor.ITextEditorProvider;
            if (textEditorProvider != null) {
                var editor = textEditorProvider.TextEditor;
                RepositoryUtil.OpenRepositoryView (ParserService.Resolve(editor.Caret.Offset, editor.Document, editor.FileName));
            }
        }

        // Not needed here, but the interface requires this
#pragma warning disable
        public event System.EventHandler CanExecuteChanged { add { } remove { } }
#pragma warning restore
    }

    class RepositoryItemMenuBuilder : CodeReferenceMenuBuilder
    {
        /// <summary>
        /// Only member results carrying a repository entry id get items; for any other result,
        /// resultItems is left unchanged.
        /// </summary>
        protected override void BuildSubmenu(ResolveResult rr, List<object> resultItems)
        {
            var mrr = rr as MemberResolveResult;
            System.Guid id;
            if (mrr != null && RepositoryCodeDomUtil.TryGetRepoEntryId(mrr.ResolvedMember, out id)) {
                // Both menu delegates capture this one context, so they act on the same member and
                // id when clicked later.
                var context = new RepositoryMemberContext(mrr, id);

                // add menu item: goto repository
                var gotoRepositoryItem = MakeItem(StringParser.Parse("${res:Ranorex.Workbench.JumpToRepository}"),
                    delegate { context.GoToRepoItem(); });
                gotoRepositoryItem.Icon = Images.Repository_JumpToRepository16.ToImage();
                // This is only the shortcut text shown in the menu; the F12 key itself is bound to
                // JumpToRepoCommand by RxRepositoryAutostartCommand.
                gotoRepositoryItem.InputGestureText = System.Windows.Forms.Keys.F12.ToString();
                resultItems.Add(new Separator());
                resultItems.Add(gotoRepositoryItem);

                // if item type is "CompressedImage" -> do not add "Highlight Element" menu item
                if (mrr.ResolvedMember.ReturnType != null && mrr.ResolvedMember.ReturnType.Name != "CompressedImage") {
                    // add submenu: highlight element
                    var highlightElementItem = MakeItem(StringParser.Parse("${res:Ranorex.Workbench.HighlightElement}"),
                        delegate { context.HighlightRepoItem(); });
                    // Reached only for a non-null return type other than CompressedImage, so a
                    // member without a return type gets no highlight item either.
                    highlightElementItem.Icon = Images.Spy_Highlight16.ToImage();
                    resultItems.Add(highlightElementItem);
                }
            }
        }

        /// <summary>
        /// Builds a WPF MenuItem from a header and a click handler; the caller sets the icon and
        /// gesture text.
        /// </summary>
        private MenuItem MakeItem(string text, RoutedEventHandler onClick)
        {
            MenuItem item = new MenuItem();
            item.Header = text;
            item.Click += onClick;
            return item;
        }
    }
}
