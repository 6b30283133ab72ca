/*
 * Supplies RxPath auto-completion. Providers compute candidate tokens for the token at the cursor
 * on a GuiWorker, and a borderless top-most form lists them. ConfigureValueCompletionListAsync
 * must run before RunAsync or AbortAsync, since it creates the worker they use. The form, given a
 * provider, calls RunAsync and hides its list until ListComplete fires; it then appends ResultList
 * and preselects the first entry matching PrefixHint. LiveCompletionProvider draws candidates from
 * elements found under a live root, while RepoEntryCompletionProvider uses the element engine's
 * registered capabilities. The picked entry is read through SelectedValue after the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ranorex.Core;
using Ranorex.Plugin.RawText;
using Ranorex.Core.Data;

namespace Ranorex.Controls
{
    using DateTime = System.DateTime;
    using Form = System.Windows.Forms.Form;
    /// <summary>
    /// One candidate in the completion list. Providers set Type to Id for names and attributes,
    /// RBracket for quoted values and VarId for variables. IsReplacement is true for partial
    /// matches of a typed identifier and for attributes offered while an identifier is typed inside
    /// a predicate.
    /// </summary>
    public class CompletionToken
    {
        public readonly string Text;
        public readonly bool IsReplacement;
        public readonly Core.Path.PathTokenType Type;
        public CompletionToken(Core.Path.PathTokenType type, string text, bool isReplacement)
        {
            Text = text;
            IsReplacement = isReplacement;
            Type = type;
        }

        /// <summary>
        /// The list box and the owner-draw code both display an item through this, so an item shows
        /// as its bare text.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// Keeps the request's inputs in fields so the worker's DoWork handler can pass them to the
    /// subclass's GetValueCompletionList. It raises ListComplete once the worker has either
    /// completed or aborted.
    /// </summary>
    public abstract class BaseCompletionProvider : IRxPathCompletionProvider
    {
        protected RxPath bestPrefixPath;
        protected IList<Core.Path.PathTokenType> lookAheadTokens;
        protected int currentTokenIndex;
        protected IList<Core.Path.RxPathToken> tokens;
        protected bool inPredicate;
        protected IDataProvider dataProvider;

        private GuiWorker worker;

        public event EventHandler ListComplete;

        public IList<CompletionToken> ResultList
        {
            get { return resultList; }
        }
        public string PrefixHint
        {
            get { return prefixHint; }
        }

        public void ConfigureValueCompletionListAsync(RxPath bestPrefixPath, IList<Core.Path.PathTokenType> lookAheadTokens,
                    int currentTokenIndex, IList<Core.Path.RxPathToken> tokens, bool inPredicate, IDataProvider dataProvider)
        {
            this.bestPrefixPath = bestPrefixPath;
            this.lookAheadTokens = lookAheadTokens;
            this.currentTokenIndex = currentTokenIndex;
            this.tokens = tokens;
            this.inPredicate = inPredicate;
            this.dataProvider = dataProvider;
            // ResultList is an empty list, not null, from configuration until the worker replaces
            // it.
            resultList = new List<CompletionToken>();
            // The worker is bound to the active form, or to the first open form when none is
            // active. The three handlers added here are removed again in both worker_Completed and
            // worker_Aborted, so each run detaches itself.
            worker = GuiWorker.GetInstance(Form.ActiveForm ?? Application.OpenForms[0]); 
            worker.Completed += worker_Completed;
            worker.Aborted += worker_Aborted;
            worker.DoWork += worker_DoWork;
        }

        public void AbortAsync()
        {
            worker.Abort();
        }

        public void RunAsync()
        {
            worker.Run();
        }

        void worker_DoWork(object sender, EventArgs e)
        {
            // Runs on the worker; the subclass's list and hint replace the fields that ResultList
            // and PrefixHint expose.
            resultList = GetValueCompletionList(bestPrefixPath, lookAheadTokens, currentTokenIndex, tokens, inPredicate, out prefixHint);
        }

        protected abstract IList<CompletionToken> GetValueCompletionList(RxPath bestPrefixPath, IList<Core.Path.PathTokenType> lookAheadTokens,
                    int currentTokenIndex, IList<Core.Path.RxPathToken> tokens, bool inPredicate,out string prefixHint);

        /// <summary>
        /// An abort still raises ListComplete, so a listener is told either way; after an abort
        /// ResultList may still be the empty list set during configuration.
        /// </summary>
        void worker_Aborted(object sender, EventArgs e)
        {
            worker.Completed -= worker_Completed;
            worker.Aborted -= worker_Aborted;
            worker.DoWork -= worker_DoWork;
            OnListComplete(e);
        }

        void worker_Completed(object sender, EventArgs e)
        {
            worker.Completed -= worker_Completed;
            worker.Aborted -= worker_Aborted;
            worker.DoWork -= worker_DoWork;
            OnListComplete(e);
        }

         private void OnListComplete(EventArgs e)
        {
            if (ListComplete != null)
                ListComplete(this, e);
        }

       
        #region Private members

        private IList<CompletionToken> resultList;
        private string prefixHint;

        #endregion
    }
    /// <summary>
    /// Completes from the live UI. Elements found by Root.Find on the best prefix path supply child
    /// role and capability names, attribute names, or current attribute values.
    /// </summary>
    public class LiveCompletionProvider : BaseCompletionProvider
    {
        public LiveCompletionProvider(Element root)
        {
            Root = root;
        }

        public Element Root { get; set; }

        /// <summary>
        /// Each look-ahead token type in las is handled in turn, and each one may append candidates
        /// to a single result list. The local prefixHint drives node completion, while the out
        /// parameter hintPrefix is set only when a hint actually narrowed the list or an identifier
        /// is typed inside a predicate.
        /// </summary>
        protected override IList<CompletionToken> GetValueCompletionList(RxPath bestPrefixPath, IList<Core.Path.PathTokenType> las,
                         int index, IList<Core.Path.RxPathToken> tokens, bool inPredicate, out string hintPrefix)
        {
            Core.Path.RxPathToken tok = tokens[index];
            hintPrefix = null;
            string prefixHint = null;
            var resultList = new List<CompletionToken>();
            if (tok.Type == Core.Path.PathTokenType.Id)
            {
                // An identifier outside a predicate, or inside one with no look-ahead types,
                // becomes the hint. Adding Id makes sure a branch below handles it: the node
                // branch outside a predicate, the attribute branch inside one. The caller's list
                // is changed in place.
                if (!inPredicate || las.Count == 0)
                {
                    prefixHint = tok.Text;
                    las.Add(Core.Path.PathTokenType.Id);
                }
            }
            // A '[' at the cursor means the completion happens inside a predicate, whatever the
            // caller's flag said.
            if (tok.Type == Core.Path.PathTokenType.LBracket)
                inPredicate = true;
      
            foreach (Core.Path.PathTokenType t in las)
            {
                if (t == Core.Path.PathTokenType.Id && !inPredicate)
                {
                    // complete node
                    string searchPath = bestPrefixPath.ToString();
                    IList<Element> foundElements = Root.Find(bestPrefixPath);
                    var dict = new Dictionary<string, Element>();
                    foreach (Element e in foundElements)
                        foreach (Element child in e.Children)
                        {
                            // Keys are the short names of every child role and capability of all
                            // found elements. The dictionary drops duplicates across elements, and
                            // the keys are then sorted.
                            dict[child.Role.ShortName] = child;
                            foreach (Capability cap in child.Capabilities)
                                dict[cap.ShortName] = child;
                        }
                    var keys = new List<string>(dict.Keys);
                    keys.Sort();

                    // When the typed identifier is not itself a full name, only names containing
                    // it (case-sensitive, anywhere) are offered, marked as replacements, and the
                    // hint is passed out. For example, typed 'utt' with keys 'button' and 'text'
                    // offers only 'button'.
                    if (prefixHint != null && !keys.Contains(prefixHint))
                    {
                        hintPrefix = prefixHint;
                        // add all partial matches
                        foreach (string key in keys)
                        {
                            if (key.Contains(prefixHint))
                                resultList.Add(new CompletionToken(Core.Path.PathTokenType.Id, key, true));
                        }
                        continue;
                    }
                    
                    // With no typed identifier, or one that exactly matches a key, every key is
                    // offered unmarked.
                    foreach (string key in keys)
                    {
                        resultList.Add(new CompletionToken(Core.Path.PathTokenType.Id, key, false));
                    }
                    continue;
                }

                // complete attribute
                switch (tok.Type)
                {
                    case Core.Path.PathTokenType.LBracket:
                    case Core.Path.PathTokenType.Id:
                    case Core.Path.PathTokenType.AttributePrefix:
                    case Core.Path.PathTokenType.StepSelf:
                    case Core.Path.PathTokenType.StepParent:
                        if (t == Core.Path.PathTokenType.AttributePrefix ||
                            t == Core.Path.PathTokenType.Id)
                        {
                            if (inPredicate)
                            {
                                IList<Element> foundElements = Root.Find(bestPrefixPath);
                                var dict = new Dictionary<string, string>();
                                if (tok.Type == Core.Path.PathTokenType.Id)
                                    hintPrefix = tok.Text;
                                foreach (Element foundElement in foundElements)
                                {
                                    foreach (AttributeDescriptor attribute in Core.Path.PathUtil.GetSortedAttributes(foundElement, true).Attributes)
                                    {
                                        string attributeName = attribute.Name;
                                        // '@' is prepended only when the cursor token is neither
                                        // '@' nor an identifier. So after '[' a candidate reads
                                        // '@text', while after '@' it reads 'text'.
                                        string token = (tok.Type != Core.Path.PathTokenType.AttributePrefix && tok.Type != Core.Path.PathTokenType.Id ? "@" : "") + attributeName;
                                        dict[token] = token;
                                    }
                                }
                                var keys = new List<string>(dict.Keys);
                                keys.Sort();
                                foreach (string key in keys)
                                {
                                    // Candidates are marked as replacements only when the cursor
                                    // token is an identifier, whose text was also passed out as
                                    // the hint.
                                    resultList.Add(new CompletionToken(Core.Path.PathTokenType.Id, key,
                                        tok.Type == Core.Path.PathTokenType.Id));
                                }
                                continue;
                            }
                        }
                        break;
                    
                }

                // After an operator inside a predicate where ']' may follow, the token before the
                // operator is taken as the attribute name. Each found element's value for it is
                // offered, quoted and de-duplicated, followed by the data provider's variables as
                // '$name'.
                if (tok.Type == Core.Path.PathTokenType.StrongOp && t == Core.Path.PathTokenType.RBracket && inPredicate)
                {
                    // complete value
                    IList<Element> foundElements = Root.Find(bestPrefixPath);
                    var dict = new Dictionary<string, string>();
                    string identifier = GetNameIdTokenValue(index, tokens);

                    if (identifier != null)
                    {
                        foreach (Element foundElement in foundElements)
                        {
                            string value = null;
                            // An element whose attribute read throws is skipped, so one failing
                            // element does not end the list.
                            try
                            {
                                object vObj = foundElement.GetAttributeValue(identifier);
                                if (vObj != null)
                                    value = "'" + ValueConverter.ToFriendlyString(vObj) + "'";
                            }
                            catch (Exception)
                            {
                            }
                            if (value != null)
                                dict[value] = value;
                        }
                        var keys = new List<string>(dict.Keys);
                        keys.Sort();
                        foreach (string key in keys)
                        {
                            resultList.Add(new CompletionToken(Core.Path.PathTokenType.RBracket, key, false));
                        }
                        // Variables are appended after the sorted values and are not sorted with
                        // them.
                        if (dataProvider != null)
                            foreach (CaseInsensitiveString v in dataProvider.VariableNames)
                                resultList.Add(new CompletionToken(Core.Path.PathTokenType.VarId, "$" + v, false));
                    }
                }
            }

            return resultList;
        }

        /// <summary>
        /// Returns the text of the token just before the cursor. For example, with tokens text, an
        /// operator, and index on the operator, it returns 'text'; at index 0 it returns null.
        /// </summary>
        private static string GetNameIdTokenValue(int index, IList<Core.Path.RxPathToken> tokens)
        {
            return index > 0 ? tokens[index - 1].Text : null;
        }
    
    }

    /// <summary>
    /// Completes without a live element tree. Node names come from all capabilities registered with
    /// ElementEngine, role names first. Attributes come from the capability named before the
    /// enclosing '['.
    /// </summary>
    public class RepoEntryCompletionProvider : BaseCompletionProvider
    {
        /// <summary>
        /// An ordinary list entry placed between the role names and the other capability names.
        /// </summary>
        private const string SeparatorText = "_____________________________";

        public RepoEntryCompletionProvider(Core.Repository.RepositoryEntry entry)
        {
            this.entry = entry;
        }

        protected override IList<CompletionToken> GetValueCompletionList(RxPath bestPrefixPath, IList<Core.Path.PathTokenType> las,
                         int index, IList<Core.Path.RxPathToken> tokens, bool inPredicate, out string prefixHint)
        {
            Core.Path.RxPathToken tok = tokens[index];
            prefixHint = null;
            string prefix = null;
            var resultList = new List<CompletionToken>();
            // Unlike the live provider, an identifier typed inside a predicate adds no look-ahead.
            // Because the switch below has no Id case, such input yields no candidates here.
            if (tok.Type == Core.Path.PathTokenType.Id && !inPredicate)
            {
                prefix = tok.Text;
                las.Add(Core.Path.PathTokenType.Id);
            }
            if (tok.Type == Core.Path.PathTokenType.LBracket)
                inPredicate = true;

            foreach (Core.Path.PathTokenType t in las)
            {
                if (t == Core.Path.PathTokenType.Id && !inPredicate)
                {
                    // complete node
                    string searchPath = bestPrefixPath.ToString();
                    List<string> allElements = new List<string>();
                    foreach (Capability cap in ElementEngine.Instance.Capabilities.Values)
                    {
                        if (cap is Role)
                            allElements.Add(cap.ShortName);
                    }
                    // add a separator line
                    allElements.Add(SeparatorText);
                    foreach (Capability cap in ElementEngine.Instance.Capabilities.Values)
                    {
                        if (cap is Role)
                            continue;
                        allElements.Add(cap.ShortName);
                    }

                    // The out prefixHint is never set by this method, so the form falls back to
                    // preselecting its first item.
                    if (prefix != null && !allElements.Contains(prefix))
                    {
                        // add all partial matches
                        foreach (string name in allElements)
                        {
                            if (name.Contains(prefix))
                                resultList.Add(new CompletionToken(Core.Path.PathTokenType.Id, name, true));
                        }
                        continue;
                    }
                    // add all possible values
                    foreach (string name in allElements)
                    {
                        resultList.Add(new CompletionToken(Core.Path.PathTokenType.Id, name, false));
                    }
                    continue;
                }

                // complete attribute
                switch (tok.Type)
                {
                    case Core.Path.PathTokenType.LBracket:
                    case Core.Path.PathTokenType.AttributePrefix:
                    case Core.Path.PathTokenType.StepSelf:
                    case Core.Path.PathTokenType.StepParent:
                        if (t == Core.Path.PathTokenType.AttributePrefix ||
                            t == Core.Path.PathTokenType.Id)
                        {
                            // Attribute completion also needs a non-empty best prefix path.
                            if (inPredicate && bestPrefixPath.Length > 0)
                            {
                                List<string> allistedAttributes = new List<string>();

                                string name = null;
                                // The scan stops at the nearest '[' before the cursor that follows an
                                // element, so name is the element of the predicate being completed.
                                for(int i = index; i >= 0; i--)
                                {
                                    if (tokens[i].Type == Core.Path.PathTokenType.LBracket)
                                    {
                                        // A '[' right after ']' opens a second predicate on the
                                        // same element, so the scan goes on back. For example, in
                                        // button [ @a='x' ] [ @ the scan skips the second '[' and
                                        // stops at the first, giving 'button'.
                                        if (i > 0 && tokens[i - 1].Type == Core.Path.PathTokenType.RBracket)
                                            continue;
                                        if (i > 0)
                                            name = tokens[i - 1].Text;
                                        break;
                                    }
                                }

                                if (name != null)
                                {
                                    Capability capabiliy;
                                    // An unknown name leaves capabiliy null and produces no
                                    // candidates.
                                    ElementEngine.Instance.CapabilityLookup.TryGetValue(name, out capabiliy);
                                    if(capabiliy != null)
                                    {
                                        var attEnum = capabiliy.Attributes.Values;

                                        foreach (var attr in attEnum)
                                        {
                                            string attributeName = attr.Name;
                                            string token = (tok.Type != Core.Path.PathTokenType.AttributePrefix ? "@" : "") + attributeName;
                                            allistedAttributes.Add(token);
                                            // Candidates enter the result in the capability's own
                                            // attribute order.
                                            resultList.Add(new CompletionToken(Core.Path.PathTokenType.Id, token, false));
                                        }
                                        allistedAttributes.Sort();
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            return resultList;
        }

        private Core.Repository.RepositoryEntry entry;
    }
    /// <summary>
    /// This form is the punch-out form showing the completion values data.
    /// </summary>
    public class RxPathCompletionForm : Form
    {
        /// <summary>
        /// Static values are listed first, as tokens of the default type. With a provider, the list
        /// stays hidden until ListComplete shows it, hides the info label and appends the results
        /// after the static values.
        /// </summary>
        public RxPathCompletionForm(IList<string> vals, IRxPathCompletionProvider provider)
            : this()
        {
            // build list
            foreach (string val in vals)
            {

                listBoxCompl.Items.Add(new CompletionToken(default(Core.Path.PathTokenType), val, false));

            }
            if (vals.Count > 0)
                listBoxCompl.SelectedIndex = 0;
            // setup provider_ListComplete
            if (provider != null)
            {
                listBoxCompl.Visible = false;
                this.provider = provider;
                provider.ListComplete += new EventHandler(provider_ListComplete);
                provider.RunAsync();
            }
            UpdateHeight();
        }

      

        /// <summary>
        /// The last position set through Location; CheckBounds passes it to
        /// ControlsUtil.CheckBounds on every move, resize and show.
        /// </summary>
        private Point preferredLocation = Point.Empty;

        /// <summary>
        /// Type-ahead state: typedPrefix collects the characters typed into the list, and the timer
        /// clears it once more than a second has passed since lastKeyPress.
        /// </summary>
        private DateTime lastKeyPress = DateTime.Now;
        private string typedPrefix = "";


        private RxPathCompletionForm()
        {
            InitializeComponent();
            FormClosing += RxPathCompletionForm_FormClosing;
            // Polls every 100 ms, so a stale prefix is cleared within about 1.1 s of the last key.
            typeTimer = new Timer
            {
                Interval = 100,
                Enabled = true
            };
            typeTimer.Tick += typeTimer_Tick;
        }

        public CompletionToken SelectedValue
        {
            get { return selectedValue; }
        }

        /// <summary>
        /// Hides Form.Location, so only assignments made through this class's type update
        /// preferredLocation; a call made through a Form or Control reference goes to the base
        /// property.
        /// </summary>
        public new Point Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                if (value != preferredLocation)
                {
                    preferredLocation = value;
                    base.Location = value;
                }
            }
        }

        private static bool IsPrefixMatch(string item, string prefix)
        {
            if (string.IsNullOrEmpty(prefix) || item == null)
                return false;
            string lowItem = item.ToLowerInvariant();
            if (lowItem.Length > 0)
                if (lowItem[0] == '@' || lowItem[0] == '\'')
                    lowItem = lowItem.Substring(1);
            string lowPrefix = prefix.ToLowerInvariant();
            return lowItem.StartsWith(lowPrefix);
        }

        private void UpdateHeight()
        {
            if (listBoxCompl.Items.Count > 0)
            {
                // height must not exceed 400
                Height = Math.Min(((listBoxCompl.Items.Count * listBoxCompl.ItemHeight) + listBoxCompl.Margin.Vertical) + 2, 400);
            }
            else
                Height = 0;
        }

        private void RxPathCompletionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Aborting stops an unfinished search when the form goes away before results arrive.
            if (provider != null)
                provider.AbortAsync();
        }

        private void provider_ListComplete(object sender, EventArgs e)
        {
            listBoxCompl.Visible = true;
            labelInfo.Visible = false;
            // Unsubscribes first, so this form reacts to one completion only.
            provider.ListComplete -= provider_ListComplete;
            int hintIndex = -1;
            // idx starts after the static values, so hintIndex refers to the combined list. For
            // example, with 2 static values and a hint matching the third result, index 4 is
            // selected; with no match, the first item overall is selected.
            int idx = listBoxCompl.Items.Count;
            foreach (CompletionToken val in provider.ResultList)
            {
                if (hintIndex == -1 && IsPrefixMatch(val.Text, provider.PrefixHint)) 
                    hintIndex = idx;
                listBoxCompl.Items.Add(val);
                idx++;
            }
            if (hintIndex == -1)
                hintIndex = 0;
            if (listBoxCompl.Items.Count > 0)
            {
                listBoxCompl.SelectedIndex = hintIndex;
            }
            UpdateHeight();
            listBoxCompl.Focus();
        }

        private void RxPathCompletionForm_Load(object sender, EventArgs e)
        {
            // Ranorex's global input events are used so that clicks and Tab presses outside the
            // form are seen. They can arrive off the UI thread, hence the InvokeRequired checks in
            // the handlers, and they are removed in FormClosed.
            Mouse.Down += listBoxCompl_MouseClick;
            Keyboard.KeyDown += Keyboard_KeyDown;
        }

        private void RxPathCompletionForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            typeTimer.Dispose();
            Mouse.Down -= listBoxCompl_MouseClick;
            Keyboard.KeyDown -= Keyboard_KeyDown;
        }

        private void Keyboard_KeyDown(object sender, Ranorex.KeyEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new Ranorex.KeyEventHandler(Keyboard_KeyDown), new object[] { sender, e });
                return;
            }
            // Tab pressed anywhere closes the form and keeps the current selection.
            if (e.KeyCode == Keys.Tab)
                Close();
        }

        private void RxPathCompletionForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyPreview routes keys here first. Escape and Backspace clear the selection so the
            // caller gets null, while Enter, Tab and Space close the form and keep the highlighted
            // entry.
            if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Back)
            {
                selectedValue = null;
                Close();
            }
            else if (e.KeyCode == Keys.Enter ||
                e.KeyCode == Keys.Tab || e.KeyCode == Keys.Space)
                Close();
        }

        private void listBoxCompl_SelectedIndexChanged(object sender, EventArgs e)
        {
            selectedValue = listBoxCompl.SelectedItem as CompletionToken;
        }

        private void listBoxCompl_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            selectedValue = listBoxCompl.SelectedItem as CompletionToken;
            Close();
        }

        private void listBoxCompl_MouseClick(object sender, Ranorex.MouseEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<Ranorex.MouseEventArgs>(listBoxCompl_MouseClick), new object[] { sender, e });
                return;
            }
            // A click outside the form closes it with no selection; clicks inside are left to the
            // list box.
            if (!Bounds.Contains(e.Location))
            {
                selectedValue = null; // in order to not delete the entire path
                Close();
                Focus();
            }
        }

        private void RxPathCompletionForm_Move(object sender, EventArgs e)
        {
            CheckBounds();
        }

        private void RxPathCompletionForm_Resize(object sender, EventArgs e)
        {
            CheckBounds();
        }

        private void RxPathCompletionForm_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible) CheckBounds();
        }

        private void CheckBounds()
        {
            ControlsUtil.CheckBounds(this, preferredLocation, true);
        }

        /// <summary>
        /// Items are drawn as a single line trimmed with an ellipsis, so long entries are cut
        /// rather than wrapped. The brush and format are disposed after each item.
        /// </summary>
        private void listBoxCompl_DrawItem(object sender, DrawItemEventArgs e)
        {
            ListBox l = (ListBox)sender;
            e.DrawBackground();
            if (e.Index >= 0)
            {

                Brush b = new SolidBrush(e.ForeColor);
                StringFormat s = new StringFormat
                {
                    Trimming = StringTrimming.EllipsisCharacter,
                };
                e.Graphics.DrawString(l.Items[e.Index].ToString(), e.Font, b, e.Bounds, s);
                b.Dispose();
                s.Dispose();
            }
        }

        private CompletionToken selectedValue;

        private void listBoxCompl_KeyPress(object sender, KeyPressEventArgs e)
        {
            lastKeyPress = DateTime.Now;
            // Marking the key handled stops the list box's own first-letter search from moving the
            // selection as well.
            typedPrefix += e.KeyChar;
            UpdateFromTypePrefix();
            e.Handled = true;
        }

        private void typeTimer_Tick(object sender, EventArgs e)
        {
            DateTime current = DateTime.Now;

            if (typedPrefix.Length > 0)
            {
                // For example, typing 'b' then 'u' within a second searches 'bu'; after a pause of
                // over a second, 'c' starts a new prefix 'c'.
                if ((current - lastKeyPress).TotalSeconds > 1)
                    typedPrefix = "";
            }
        }

        /// <summary>
        /// Selects the first item matching the typed prefix, in list order. With no match, the
        /// current selection stays. Every item is a CompletionToken, since both the constructor and
        /// provider_ListComplete add only those.
        /// </summary>
        private void UpdateFromTypePrefix()
        {
            int pos = -1; //no match
            int idx = 0;
            foreach (object item in listBoxCompl.Items)
            {
                if (IsPrefixMatch(((CompletionToken)item).Text, typedPrefix))
                {
                    pos = idx;
                    break;
                }
                idx++;
            }
            if (pos != -1)
            {
                listBoxCompl.SelectedIndex = pos;
            }
        }

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RxPathCompletionForm));
            listBoxCompl = new System.Windows.Forms.ListBox();
            labelInfo = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // listBoxCompl
            // 
            listBoxCompl.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(listBoxCompl, "listBoxCompl");
            listBoxCompl.DrawMode = DrawMode.OwnerDrawFixed;
            listBoxCompl.FormattingEnabled = true;
            listBoxCompl.Name = "listBoxCompl";
            listBoxCompl.DrawItem += listBoxCompl_DrawItem;
            listBoxCompl.SelectedIndexChanged += listBoxCompl_SelectedIndexChanged;
            listBoxCompl.KeyPress += listBoxCompl_KeyPress;
            listBoxCompl.MouseDoubleClick += listBoxCompl_MouseDoubleClick;
            // 
            // labelInfo
            // 
            labelInfo.BackColor = SystemColors.Window;
            labelInfo.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(labelInfo, "labelInfo");
            labelInfo.Name = "labelInfo";
            // 
            // RxPathCompletionForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(labelInfo);
            Controls.Add(listBoxCompl);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Name = "RxPathCompletionForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            TopMost = true;
            FormClosed += RxPathCompletionForm_FormClosed;
            Load += RxPathCompletionForm_Load;
            VisibleChanged += RxPathCompletionForm_VisibleChanged;
            KeyDown += RxPathCompletionForm_KeyDown;
            Move += RxPathCompletionForm_Move;
            Resize += RxPathCompletionForm_Resize;
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Set only by the public constructor and null when no provider was given, which is why the
        /// closing and completion paths check or rely on it.
        /// </summary>
        private readonly IRxPathCompletionProvider provider;
        private Timer typeTimer;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListBox listBoxCompl;
        private System.Windows.Forms.Label labelInfo;
    }
}
