using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Core.Utils.Xml;

namespace Ranorex.Plugin.Controls
{
    /// <summary>
    /// The pages last opened in a browser, most recent first, kept in the store when there is one.
    /// </summary>
    internal sealed class WebPageHistory
    {
        private const string StoreKey = "plugin.webdriver.pagehistory";
        private const int MaxPages = 10;

        private readonly Opt<IKeyValueStore> store;
        private List<Name> pages;

        public WebPageHistory(Opt<IKeyValueStore> store)
        {
            this.store = store;
        }

        public IEnumerable<Name> Get()
        {
            return Pages.ToList();
        }

        public void Add(Name page)
        {
            Pages.Remove(page);
            Pages.Insert(0, page);
            if (Pages.Count > MaxPages)
                Pages.RemoveRange(MaxPages, Pages.Count - MaxPages);
            if (store.HasValue)
                store.Value.Save(StoreKey, string.Join("\n", Pages.Select(p => p.Value)));
        }

        private List<Name> Pages
        {
            get
            {
                if (pages == null)
                {
                    var stored = store.HasValue ? store.Value.Load(StoreKey, string.Empty) : string.Empty;
                    pages = stored.Split('\n').Where(p => p.Length > 0).Select(p => new Name(p)).ToList();
                }
                return pages;
            }
        }
    }
}
