using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using Ranorex.Core.Data;
using Ranorex.Core.Recorder;
using Ranorex.Core.Reporting;
using Ranorex.Core.Resolver;
using Ranorex.Core.Testing;
using Ranorex.Core.Tracing;
using Ranorex.Libs;
using Ranorex.Libs.Threading;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Repository
{
  public class RepoItemInfo : IReportMetadata, IRepositoryEntry
  {
    /// <summary>
    /// Creates a new repo item info instance.
    /// </summary>
    /// <param name="parentFolder">The repository folder.</param>
    /// <param name="name">The name of this repo item info.</param>
    /// <param name="path">The ui element path.</param>
    /// <param name="searchTimeout">The duration to wait for the ui element.</param>
    /// <param name="useEnsureVisible">Whether to use the ensure visible instruction before sending
    /// commands or not.</param>
    public RepoItemInfo(RepoGenBaseFolder parentFolder,
                        string name,
                        RxPath path,
                        Duration searchTimeout,
                        bool? useEnsureVisible) : this(parentFolder,name,path,null,searchTimeout,useEnsureVisible,Guid.Empty.ToString())
    {

    }
    
    /// <summary>
    /// Creates a new repo item info instance.
    /// </summary>
    /// <param name="parentFolder">The repository folder.</param>
    /// <param name="name">The name of this repo item info.</param>
    /// <param name="path">The ui element path.</param>
    /// <param name="searchTimeout">The duration to wait for the ui element.</param>
    /// <param name="useEnsureVisible">Whether to use the ensure visible instruction before sending
    /// commands or not.</param>
    /// <param name="itemId">Repository item id.</param>
    public RepoItemInfo(RepoGenBaseFolder parentFolder,
                        string name,
                        RxPath path,
                        Duration searchTimeout,
                        bool? useEnsureVisible,
                        string itemId)
      : this(parentFolder,name,path,null,searchTimeout,useEnsureVisible, itemId)
    {
    }
    
    
    /// <summary>
    /// Creates a new repo item info instance.
    /// </summary>
    /// <param name="parentFolder">The repository folder.</param>
    /// <param name="name">The name of this repo item info.</param>
    /// <param name="path">The ui element path.</param>
    /// <param name="robustPath">The robust ui element path.</param>
    /// <param name="searchTimeout">The duration to wait for the ui element.</param>
    /// <param name="useEnsureVisible">Whether to use the ensure visible instruction before sending
    /// commands or not.</param>
    /// <param name="itemId">Repository item id.</param>
    public RepoItemInfo(RepoGenBaseFolder parentFolder,
                        string name,
                        RxPath path,
                        RxPath robustPath,
                        Duration searchTimeout,
                        bool? useEnsureVisible,
                        string itemId)
    {
      if (name == null) throw new ArgumentNullException("name");
      this.name = name;
      this.useEnsureVisible = useEnsureVisible;
      SearchTimeout = searchTimeout;
      this.itemId = new Guid(itemId);
      ParentFolder = parentFolder ?? throw new ArgumentNullException(paramName: nameof (parentFolder));
      if (path == null) throw new ArgumentNullException("path");
      this.path = path;
      this.robustPath = robustPath;
      this.path.DataProvider = parentFolder.DataProvider;
    }

    /// <summary>
    /// Gets the name of this repo item info.
    /// </summary>
    public string Name
    {
      get { return name; }
    }

    /// <summary>
    /// Gets the fully qualified path of the item.
    /// </summary>
    public string FullName {
      get {
        string s = name;
        if (parentFolder != null) {
          s = parentFolder.FullName + "." + s;
        }
        return s;
      }
    }

    /// <summary>
    /// Gets/Sets the ui element path.
    /// </summary>
    public RxPath Path
    {
      get
      {
        if (IsSpecialSelfInfo) {
          return ParentFolder.BasePath;
        }
        return path;
      }
      set
      {
        if (value == null) throw new ArgumentNullException("value");
        if (IsSpecialSelfInfo) {
          ParentFolder.BasePath = value;
        } else {
          path = value;
          path.DataProvider = parentFolder.DataProvider;
        }
      }
    }

    /// <summary>
    /// The absolute path of this <see cref="RepositoryItem" /> including
    /// the base path of the owning <see cref="RepositoryFolder" /> folder.
    /// </summary>
    public RxPath AbsolutePath
    {
      get
      {
        if (parentFolder == null) {
          return path;
        }
        return RxPath.Concat(parentFolder.AbsoluteBasePath, path);
      }
    }

    /// <summary>
    /// Gets/Sets the robust ui element path.
    /// </summary>
    public RxPath RobustPath
    {
      get
      {
        if (IsSpecialSelfInfo) {
          return ParentFolder.BasePath;
        }
        return robustPath;
      }
      set
      {
        if (value == null) throw new ArgumentNullException("value");
        if (IsSpecialSelfInfo) {
          ParentFolder.BasePath = value;
        } else {
          robustPath = value;
          robustPath.DataProvider = parentFolder.DataProvider;
        }
      }
    }
    
    /// <summary>
    /// Gets/Sets the duration to wait for this <see cref="RepositoryItem" />.
    /// </summary>
    public Duration SearchTimeout
    {
      get { return searchTimeout; }
      set
      {
        if (value < Duration.Zero) throw new ArgumentOutOfRangeException("value", "must not be negative.");
        searchTimeout = value ?? Duration.Zero;
      }
    }

    /// <summary>
    /// Gets/Sets whether to ensure visibility before sending any commands
    /// or input to the ui element this <see cref="RepositoryItem" /> refers to.
    /// </summary>
    public bool? UseEnsureVisible
    {
      get { return useEnsureVisible; }
      set { useEnsureVisible = value; }
    }

    /// <summary>
    /// Gets and sets the parent folder.
    /// </summary>
    public RepoGenBaseFolder ParentFolder
    {
      get { return parentFolder; }
      private set
      {
        parentFolder = value;
        parentFolder.AddChild(this);
      }
    }

    /// <summary>
    /// Gets the children repo item info instances.
    /// </summary>
    public IList<RepoItemInfo> Children { get { return new ReadOnlyListWrapper<RepoItemInfo>(children); } }

    /// <summary>
    /// Checks whether this repo item info represents a special item or not.
    /// </summary>
    private bool IsSpecialSelfInfo {
      get {
        var x = ((IRepositoryEntry)this).ParentFolder?.Id;
        return x == null ? false : x.Value == itemId;
      }
    }

    /// <summary>
    /// Gets the image resource filename.
    /// </summary>
    private string ImageResourceFileName {
      get {
        if (imageResourceFileName == null) {
          imageResourceFileName = parentFolder.ImageResourceFileName;
        }
        return imageResourceFileName;
      }
    }

    /// <summary>
    /// Gets the effective timeout.
    /// </summary>
    Duration EffectiveTimeout {
      get {
        Duration timeout = searchTimeout;
        for(RepoGenBaseFolder folder = ParentFolder; folder != null; folder = folder.ParentFolder) {
          // The timeout of the root app folder is not counted.
          if (folder.ParentFolder != null) {
            timeout = timeout + folder.SearchTimeout;
          }
        }
        return timeout;
      }
    }

    /// <summary>
    /// Waits until a ui element is no longer found.
    /// </summary>
    /// <param name="waitTimeout">A time interval to wait for a ui element to no longer exist.</param>
    public void WaitForNotExists(Duration waitTimeout)
    {
      var factor = Configuration.Current.Adapter.TimeoutFactor;
      waitTimeout *= factor;
      var waitedTimeout = Duration.Zero;
      var countSearchAttempts = 0;
      using (new PerfTimerContext()) {
        for (;;) {
          countSearchAttempts++;
          IList<Element> elements;
          Duration ignored;
          CacheSession cacheSession;
          int numberSearches;
          bool ignored2;
          ElementEngine.Instance.RootElement.TryFindInternal(AbsolutePath, RobustPath, Duration.Zero, true, out elements, out cacheSession, out ignored, out numberSearches, out ignored2, false);
          waitedTimeout += ignored;
          if (elements.Count == 0)
            break;
          if (waitedTimeout >= waitTimeout)
            throw new RanorexException("Failed to wait for item to not exist. Item '" + FullName + "' still exists" +
              " after the specified timeout of " + waitTimeout + ((factor != 1d) ? " (timeout factor = " + factor + ")" : string.Empty) + ".");
          ThreadOps.TracedSleep(ElementEngine.Instance.timeoutEpsilon);
          waitedTimeout += Duration.FromMilliseconds(ElementEngine.Instance.timeoutEpsilon);
        }
      }
      PerfTracing.TraceRepoItem(PerfTimerContext.LatestInterval, this, Duration.Zero, countSearchAttempts, true);
    }

    /// <summary>
    /// Waits until the item has an attribute value that equals the specified value.
    /// </summary>
    /// <param name="waitTimeout">A time interval to wait for this item to avoid timeout errors.</param>
    /// <param name="name">Name of the attribute which value must equal the specified value.</param>
    /// <param name="value">Value of the attribute which is to be compared.</param>
    public void WaitForAttributeEqual(Duration waitTimeout, string name, object value)
    {
      WaitForAttributeInternal(waitTimeout, name, value, WaitForRecordItem.WaitForAction.AttributeEqual);
    }

    /// <summary>
    /// Waits until the item has an attribute value that does not equal the specified value.
    /// </summary>
    /// <param name="waitTimeout">A time interval to wait for this item to avoid timeout errors.</param>
    /// <param name="name">Name of the attribute which value must not equal the specified value.</param>
    /// <param name="value">Value of the attribute which is to be compared.</param>
    public void WaitForAttributeNotEqual(Duration waitTimeout, string name, object value)
    {
      WaitForAttributeInternal(waitTimeout, name, value, WaitForRecordItem.WaitForAction.AttributeNotEqual);
    }

    /// <summary>
    /// Waits until the item has an attribute value that contains the specified value.
    /// </summary>
    /// <param name="waitTimeout">A time interval to wait for this item to avoid timeout errors.</param>
    /// <param name="name">Name of the attribute which value must contain the specified value.</param>
    /// <param name="value">Value of the attribute which is be compared. Can be a regex.</param>
    public void WaitForAttributeContains(Duration waitTimeout, string name, object value)
    {
      WaitForAttributeInternal(waitTimeout, name, value, WaitForRecordItem.WaitForAction.AttributeContains);
    }

    /// <summary>
    /// Waits until the item has an attribute value that does not contain the specified value.
    /// </summary>
    /// <param name="waitTimeout">A time interval to wait for this item to avoid timeout errors.</param>
    /// <param name="name">Name of the attribute which value must not contain the specified value.</param>
    /// <param name="value">Value of the attribute which is to be compared. Can be a regex.</param>
    public void WaitForAttributeNotContains(Duration waitTimeout, string name, object value)
    {
      WaitForAttributeInternal(waitTimeout, name, value, WaitForRecordItem.WaitForAction.AttributeNotContains);
    }

    /// <summary>
    /// Waits until a ui element is found.
    /// <para>Throws an exception if no matching ui element could be found.</para>
    /// </summary>
    /// <param name="waitTimeout">A time interval to wait for this <see cref="RepositoryItem" /> to avoid timeout errors.</param>
    public void WaitForExists(Duration waitTimeout)
    {
      try {
        Find<Unknown>(true, true, waitTimeout);
      } catch(System.Exception ex) {
        Report.Info(string.Format("Backtrace: {0}", ex.StackTrace));
        throw new RanorexException("Failed to wait for item to exist.", ex);
      }
    }

    /// <summary>
    /// Checks whether a ui element is found.
    /// </summary>
    /// <returns><c>true</c>, if a ui element was found, <c>false</c> otherwise,</returns>
    public bool Exists()
    {
      return Exists(null);
    }

    /// <summary>
    /// Checks whether a ui element can be found within the specified time interval.
    /// </summary>
    /// <param name="waitTimeout">A time interval to wait for this <see cref="RepositoryItem" />.</param>
    /// <returns><c>true</c>, if a ui element was found, <c>false</c> otherwise,</returns>
    public bool Exists(Duration waitTimeout)
    {
      return Exists<Unknown>(waitTimeout, out _);
    }

    /// <summary>
    /// Checks whether a ui element is found.
    /// </summary>
    /// <param name="adapter">An adapter for the found ui element, if one was found.</param>
    /// <returns><c>true</c>, if a ui element was found, <c>false</c> otherwise.</returns>
    public bool Exists<T>(out T adapter) where T : Adapter {
      return Exists(null, out adapter);
    }

    /// <summary>
    /// Checks whether a ui element can be found within the specified time interval.
    /// </summary>
    /// <param name="waitTimeout">A time interval to wait for this <see cref="RepositoryItem" />.</param>
    /// <param name="adapter">An adapter for the found ui element, if one was found.</param>
    /// <returns><c>true</c>, if a ui element was found, <c>false</c> otherwise.</returns>
    public bool Exists<T>(Duration waitTimeout, out T adapter) where T : Adapter
    {
      adapter = CreateAdapter<T>(false, waitTimeout);
      return adapter != null;
    }

    /// <summary>
    /// Creates an adapter that can be used to control the ui element.
    /// An exception is thrown if no such ui element is found.
    /// </summary>
    /// <returns>Adapter instance.</returns>
    public T FindAdapter<T>() where T : Adapter
    {
      return CreateAdapter<T>(true);
    }
    
    /// <summary>
    /// Creates an adapter that can be used to control the ui element.
    /// </summary>
    /// <returns>Adapter instance.</returns>
    public T CreateAdapter<T>(bool throwException)
      where T : Adapter
    {
      return CreateAdapter<T>(throwException, null);
    }

    /// <summary>
    /// Creates an adapter that can be used to control the ui element, waiting for it if necessary.
    /// If waitTimeout is set to null, this method behaves identically to CreateAdapter().
    /// If waitTimeout is set to a value greater than 0 and no such ui element is found, this
    /// method waits up to the specified time-span for the ui element to appear.
    /// </summary>
    /// <param name="waitTimeout"></param>
    /// <returns>Adapter instance.</returns>
    public T CreateAdapter<T>(bool throwException, Duration waitTimeout)
      where T : Adapter
    {
      var adapters = Find<T>(true, throwException, waitTimeout);
      return adapters != null ? adapters[0] : null;
    }

    /// <summary>
    /// Creates an adapter for all matching ui elements found.
    /// </summary>
    /// <returns>List of adapter instances.</returns>
    public IList<T> CreateAdapters<T>()
      where T : Adapter
    {
      return CreateAdapters<T>(null);
    }

    /// <summary>
    /// Creates an adapter for all matching ui elements found.
    /// If waitTimeout is set to null, this method behaves identically to CreateAdapters().
    /// If waitTimeout is set to a value greater than 0 and no such ui element is found, this
    /// method waits up to the specified time-span for the ui element to appear.
    /// </summary>
    /// <param name="waitTimeout"></param>
    /// <returns>List of adapter instances.</returns>
    public IList<T> CreateAdapters<T>(Duration waitTimeout)
      where T : Adapter
    {
      return (Find<T>(false, false, waitTimeout)
        ?? new List<T>());
    }

    /// <summary>
    /// Returns a string that represents the full name of this item.
    /// </summary>
    /// <returns>String that represents the full name of this item.</returns>
    public override string ToString()
    {
      return FullName;
    }

    /// <summary>
    /// Gets the metadata.
    /// </summary>
    /// <returns></returns>
    public IDictionary<string, string> GetMetaInfos()
    {
      var effectiveTimeout = EffectiveTimeout * Configuration.Current.Adapter.TimeoutFactor;
      var retVal = new Dictionary<string, string> {
        { "type", "repoitem" },
        { "path", string.Intern(AbsolutePath.ToResolvedString()) },
        { "itempath", string.Intern(Path.ToString()) },
        { "fullname", string.Intern(FullName)},
        { "id", string.Intern(itemId.ToString("N"))}
      };
      retVal["timeout"] = effectiveTimeout.Milliseconds.ToString();
      ActivityStack.AddCodeMetaInfo(retVal);
      return retVal;
    }

    RxPath IRepositoryEntry.AbsolutePath {
      get { return AbsolutePath; }
      set {
        if (IsSpecialSelfInfo) {
          ((IRepositoryEntry)ParentFolder).AbsolutePath = value;
        } else {
          Path = RxPath.RemovePrefix(value, parentFolder.AbsoluteBasePath, throwiferror: true);
        }
      }
    }

    Guid IRepositoryEntry.Id {
      get { return itemId; }
    }

    IDataProvider IRepositoryEntry.DataProvider {
      get { return ParentFolder.DataProvider; }
    }

    IRepositoryFolder IRepositoryEntry.ParentFolder {
      get { return ParentFolder; }
    }

    Element IRepositoryEntry.LiveElement { get; set; }

    IRepositoryFolder IRepositoryEntry.GetBestRootedParentFolderOrSelf() {
      return ParentFolder;
    }

    void IRepositoryEntry.UpdateLiveElement(Element liveElement) {
      RepoGenBaseFolder rooted;
      RxPath relpath;
      Duration stime;
      ParentFolder.GetCachedAncestorElement(out rooted,out relpath,out stime);
      ParentFolder.SetCachedFolderElement(rooted,liveElement,this.Path);
    }

    internal void AddChild(RepoItemInfo child) {
      children.Add(child);
    }

    /// <summary>
    /// Tries to find the repository item and returns an adapter
    /// for the found UI element, if any could be found.
    /// <para>Optionally throws an exception if no element can be
    /// found or the element is not of the desired type.</para>
    /// If waitTimout is set to a value greater than 0 and no matching
    /// ui element was found, ui elements will be searched until either
    /// one is found or the specified timeout is exceeded.
    /// </summary>
    /// <returns>
    /// An adapter instance or a list of adapter instances, depending
    /// on whether <paramref name="findSingle"/> is <c>true</c> or not.
    /// </returns>
    IList<T> Find<T>(bool findSingle, bool throwException) where T : Adapter {
      return Find<T>(findSingle, throwException, null);
    }

    /// <summary>
    /// Tries to find the repository item and creates an Adapter for it.
    /// <para>Optionally throws an exception if no element can be found or
    /// the element is not of the desired type.</para>
    /// If waitTimout is set to a value greater than 0 and no matching
    /// ui element was found, ui elements will be searched until either
    /// one is found or the specified timeout is exceeded.
    /// </summary>
    /// <returns>
    /// An adapter instance or a list of adapter instances, depending
    /// on whether <paramref name="findSingle"/> is <c>true</c> or not.
    /// </returns>
    IList<T> Find<T>(bool findSingle, bool throwException, Duration effectiveTimeoutOverride) where T : Adapter {
      return BaseServices.MaintenanceMode.HandleElementNotFound(() => FindInternal<T>(findSingle, throwException, effectiveTimeoutOverride), this);
    }

    private IList<T> FindInternal<T>(bool findSingle, bool throwException, Duration effectiveTimeoutOverride) where T : Adapter
    {
      RepoGenBaseFolder cachedAncestorFolder;
      RxPath cachedBasePath;
      Duration cachedTimeout;
      Element el = ParentFolder.GetCachedAncestorElement(out cachedAncestorFolder,out cachedBasePath,out cachedTimeout);

      cachedBasePath = cachedBasePath != null ? RxPath.Concat(cachedBasePath,this.path) : this.path;
      Duration searchTimeout;
      if (effectiveTimeoutOverride == null) {
        cachedTimeout += this.searchTimeout;
        searchTimeout = this.searchTimeout;
      } else {
        searchTimeout = cachedTimeout = effectiveTimeoutOverride;
      }
      var sw = PerfInterval.Start();
      System.Exception ex;
      bool foundByRobust = false;
      IList<Element> foundElements;
      CacheSession cacheSession;
      Duration duration;
      int numberSearches;
      ex = el.TryFindInternal(cachedBasePath, robustPath, cachedTimeout, findSingle,out foundElements,out cacheSession, out duration, out numberSearches, out foundByRobust, this.foundedByRobustPathLastTime);
      sw.Stop();
      if (foundByRobust) {
        foundedByRobustPathLastTime = true;
        Report.Log(ReportLevel.Info, "Item '" + Name + "' was found using Robust path.");
      }
      PerfTracing.TraceRepoItem(sw, this, duration, numberSearches, foundElements != null && foundElements.Count > 0);

      if (foundElements != null && foundElements.Count <= 0) {
        var absolutePath = AbsolutePath;
        using (new PerfTimerContext())
        {
          PathDiagnostics newdia;
          IList<Element> foundElements2 = absolutePath.Apply(ElementEngine.Instance.RootElement, searchTimeout, true, out cacheSession, out newdia);
          if (foundElements2.Count > 0)
          {
            if (cachedAncestorFolder != null)
            {
              Report.Warn("Repository", "Item '" + FullName + "' could be found using its absolute path, but not" +
                " using its relative path from the cached element of parent folder '" + cachedAncestorFolder.FullName + "'." +
                " This can happen if either the item search timeout is too small or if items within a rooted" +
                " folder do not share a common parent element. To fix this problem, first increase the item" +
                " search timeout. If this does not help, create a separate rooted folder for this item or" +
                " disable caching for the specified folder.");
            }
            foundElements = foundElements2;
            ex = null;
          }
        }
        PerfTracing.TraceMisc(PerfTimerContext.LatestInterval, "repo-fallback", FullName);
      }
      if (ex == null) {
        using(new CacheSessionContext(cacheSession)) {
          ParentFolder.SetCachedFolderElement(cachedAncestorFolder, foundElements[0], this.path);
        }
      } else {
        if (throwException) {
          var path = this.path;
          var nfe = ex as ElementNotFoundException;
          if (nfe != null) path = nfe.Path;
          string msg = "Failed to find item '" + FullName + "'.";
          if (IsWhitelistActive())
            msg += " Please check that your whitelist allows Ranorex to access the process.";
          var newNfe = new ElementNotFoundException(msg, path, ex, nfe?.PathDiagnostics);
          newNfe.SetMetaInfos(nfe?.MetaDataSource ?? this);
          throw newNfe;
        }
        return null;
      }
      RxTelemetry.RuntimeData.Current.Add(foundElements);

      IList<T> ret = new List<T>();
      foreach (var element in foundElements) {
        T adapter;
        ex = Adapter.TryCreateInternal(element, out adapter);
        if (ex == null) {
          adapter.UseEnsureVisible = useEnsureVisible;
          ret.Add(adapter);
          // write the current repoitem as metadata for element
          element.ReportMetadata = this;
        } else {
          if (throwException) {
            var capEx = ex as CapabilityNotSupportedException;
            if (capEx != null) {
              throw new CapabilityNotSupportedException("Item '" + FullName + "' is no " + typeof(T).Name + ".", capEx.CapabilityName, element, capEx);
            }
            throw new RanorexException("Failed to create " + typeof(T).Name + " adapter for item '" + FullName + "'.", ex);
          }
          if (findSingle) return null;
        }
      }

      return ret;
    }

    private bool IsWhitelistActive()
    {
      string[] whitelist;
      try
      {
        whitelist = Configuration.Current.Get<string[]>(Configuration.PluginsConfig.Win32Config.WhitelistedProcessesKey);
      }
      catch(System.Exception)
      {
        return false;
      }
      return whitelist != null && whitelist.Any();
    }

    private void WaitForAttributeInternal(Duration waitTimeout, string name, object value, WaitForRecordItem.WaitForAction action)
    {
      var factor = Configuration.Current.Adapter.TimeoutFactor;
      var startTime = BaseServices.Time.UtcNow;
      bool moreTries;
      bool containsAction = action == WaitForRecordItem.WaitForAction.AttributeContains ||
        action == WaitForRecordItem.WaitForAction.AttributeNotContains;
      bool isPositive = action == WaitForRecordItem.WaitForAction.AttributeEqual || action == WaitForRecordItem.WaitForAction.AttributeContains;
      object attrValue;
      string errstr;

      //Report
      TestReport.AppendReportItem(ReportLevel.Info, "Wait", $"Waiting {waitTimeout} " +
        $"{WaitForRecordItem.GenerateReportMessage(action, name, value.ToString())}" +
        $" {RepositoryItemMessageEnding(Name)}.", true,
        new ActionTimeout(waitTimeout).GetMetaInfos(),
        true);

      do {
        Adapter unk;
        RanorexException rexcep;
        errstr = Validate.ExistsInternal(this, out unk, out rexcep);
        if (!string.IsNullOrEmpty(errstr)) {
          throw new RanorexException($"WaitFor{action} failed. Element for item '{FullName}' does not exist {errstr}.");
        }

        attrValue = unk.Element.GetAttributeValue(name);

        var validatedValue = Validate.ConvertToSameObject(value, ref attrValue);
        if(containsAction && !(validatedValue is Regex)) {
          validatedValue = new Regex(Regex.Escape(ValueConverter.ToString(validatedValue)));
        }

        if (CompareValues(validatedValue, attrValue) == isPositive) {
          return;
        }

        moreTries = (BaseServices.Time.UtcNow - startTime) < Duration.ToTimeSpan(waitTimeout * factor);
        ThreadOps.TracedSleep(ElementEngine.Instance.timeoutEpsilon);
      } while (moreTries);

      errstr = string.Empty;
      string timeout = waitTimeout.ToString();
      if (factor != 1)
        timeout += " (timeout factor = " + factor + ")";
      switch (action) {
        case WaitForRecordItem.WaitForAction.NotExists:
        // Should not happen.
        case WaitForRecordItem.WaitForAction.Exists:
          break;
        case WaitForRecordItem.WaitForAction.AttributeEqual:
          errstr = "WaitFor{0} failed. The attribute '{1}' did not equal the specified value '{2}' before the timeout of {3}. The last value found was '{4}'. {5}";
          break;
        case WaitForRecordItem.WaitForAction.AttributeNotEqual:
          errstr = "WaitFor{0} failed. The attribute '{1}' still equaled the specified value '{2}' after the timeout of {3}. {5}";
          break;
        case WaitForRecordItem.WaitForAction.AttributeContains:
          errstr = "WaitFor{0} failed. The attribute '{1}' did not contain the specified value '{2}' before the timeout of {3}. The last value found was '{4}'. {5}";
          break;
        case WaitForRecordItem.WaitForAction.AttributeNotContains:
          errstr = "WaitFor{0} failed. The attribute '{1}' still contained the specified value '{2}' after the timeout of {3}. The last value found was '{4}'. {5}";
          break;
        default:
          throw new ArgumentOutOfRangeException("action", action, null);
      }
      errstr = string.Format(errstr, action, name, value, timeout, attrValue, RepositoryItemMessageEnding(FullName));
      throw new RanorexException(errstr);
    }

    private static bool CompareValues(object value, object attrValue) {
      var regexPattern = value as Regex;
      if(regexPattern != null) {
        return regexPattern.IsMatch(ValueConverter.ToString(attrValue));
      }
      return object.Equals(attrValue, value);
    }

    private static string RepositoryItemMessageEnding(string itemName) {
      return "Associated repository item: '"+itemName+@"'";
    }

    readonly string name;
    private string imageResourceFileName;
    private RxPath path;
    private RxPath robustPath;
    private bool? useEnsureVisible;
    private Duration searchTimeout;
    private RepoGenBaseFolder parentFolder;
    private readonly Dictionary<string, CompressedImage> imageCache = new Dictionary<string, CompressedImage>();
    private readonly List<RepoItemInfo> children = new List<RepoItemInfo>();
    Guid itemId;
    bool foundedByRobustPathLastTime;

    /// <summary>
    /// Gets a image from the repository image resource
    /// file with the specified ID.
    /// </summary>
    /// <param name="id">Image ID.</param>
    /// <returns>Image instance or null if no such image ID exists.</returns>
    protected CompressedImage GetImage(string id)
    {
      return GetImage(id, Rectangle.Empty);
    }

    /// <summary>
    /// Gets a image from the repository image resource
    /// with the specified ID and crops it using the
    /// specified rectangle.
    /// </summary>
    /// <param name="id">Image ID.</param>
    /// <param name="cropRect">Rectangle to crop the image to.</param>
    /// <returns>Image instance or null if no such image ID exists.</returns>
    protected CompressedImage GetImage(string id, Rectangle cropRect)
    {
      if(!string.IsNullOrEmpty(ImageResourceFileName)) {
        // first check cache
        CompressedImage compressedTempImage;
        if (imageCache.TryGetValue(id + cropRect.ToString(), out compressedTempImage))
        {
          return compressedTempImage;
        }

        using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(ImageResourceFileName))
        {
          var entry = zip.GetEntry(id);
          if (entry != null)
          {
            using (var stream = zip.GetInputStream(entry))
            {
              var data = new byte[entry.Size];
              stream.Read(data, 0, data.Length);
              compressedTempImage = new CompressedImage(data);
              if (!cropRect.IsEmpty)
              {
                // crop the image according to the given rectangle
                using (var croppedImage = Imaging.Crop(compressedTempImage.Image, cropRect))
                  compressedTempImage = new CompressedImage(croppedImage);
              }
              // add to cache
              imageCache[id + cropRect.ToString()] = compressedTempImage;
              return compressedTempImage;
            }
          }
        }
      }
      throw new ImageNotFoundException(string.Format("Could not locate image for ID '{0}'.", id), null);
    }
  }


  /// <summary>
  /// This class represents a Ranorex Repository application info.
  /// Instances of this class hold all properties of a
  /// application folder within the <see cref="ElementRepository" />.
  /// </summary>
  [Serializable]
  public class RepositoryAppFolder : RootedRepositoryFolder
  {
    private CompressedImage folderIconCompr;
    private static readonly CompressedImage defaultFolderIcon = new CompressedImage(Role.Form.Icon);

    internal RepositoryAppFolder(XmlNode node, ElementRepository owner, RepositoryFolder parentFolder)
      : base(node, owner, parentFolder)
    {
      folderIconCompr = node.HasChild("icon")
        ? ValueConverter.FromString<CompressedImage>(node.Child("icon").InnerText)
        : defaultFolderIcon;
    }

    /// <summary>
    /// Constructs a new <see cref="RepositoryAppFolder" />.
    /// </summary>
    /// <param name="owner">Owning element repository.</param>
    /// <param name="parentFolder">Owning parent repository folder.</param>
    /// <param name="name">The name of the application folder.</param>
    /// <param name="capabilityName">The preferred default capability name.</param>
    /// <param name="basePath">The base path of the application folder.</param>
    /// <param name="icon">The icon to use to display the application folder state.</param>
    /// <param name="searchTimeout">The time interval to wait before giving up
    /// searching for a ui element behind a repository item.</param>
    /// <param name="useCache">Whether to use caching or not. Use with caution.
    /// In general caching should be enabled.</param>
    protected RepositoryAppFolder(ElementRepository owner, RepositoryFolder parentFolder, string name, string capabilityName,
      RxPath basePath, Image icon, Duration searchTimeout, bool useCache)
      : base(owner, parentFolder, name, capabilityName, basePath, searchTimeout, useCache)
    {
      folderIconCompr = icon != null ? new CompressedImage(icon) : defaultFolderIcon;
    }

    /// <summary>
    /// Gets the folder's icon.
    /// </summary>
    [System.ComponentModel.DisplayName("Folder Icon")]
    public Image FolderIcon
    {
      get
      {
        if (folderIconCompr == null)
        {
          folderIconCompr = defaultFolderIcon;
        }

        return folderIconCompr.Image;
      }
    }

    internal List<RepositoryItem> AllChildItems
    {
      get
      {
        var ret = new List<RepositoryItem>();
        CollectChildItemsRecursive(this, ret);
        return ret;
      }
    }

    /// <summary>
    /// Creates a new <see cref="RepositoryAppFolder" /> instance.
    /// </summary>
    /// <param name="owner">Owning <see cref="ElementRepository" />.</param>
    /// <param name="parentFolder">Owning parent <see cref="RepositoryFolder" />.</param>
    /// <param name="name">The name of the application folder.</param>
    /// <param name="capabilityName">The preferred default capability name.</param>
    /// <param name="basePath">The base path of the application folder.</param>
    /// <param name="icon">The icon to use to display the application
    /// folder state.</param>
    /// <param name="searchTimeout">The time interval to wait before giving up
    /// searching for a ui element behind a repository item.</param>
    /// <param name="useCache">Whether to use caching or not. Use with caution.
    /// In general caching should be enabled.</param>
    public static RepositoryAppFolder Create(ElementRepository owner, RepositoryFolder parentFolder, string name, string capabilityName,
      RxPath basePath, Image icon, Duration searchTimeout, bool useCache)
    {
      var folder = new RepositoryAppFolder(owner, parentFolder, name, capabilityName, basePath, icon, searchTimeout, useCache);
      folder.SearchTimeout = searchTimeout;
      return folder;
    }

    /// <summary>
    /// Gets the xml node representing this repository folder.
    /// </summary>
    /// <param name="parent">Parent xml node.</param>
    /// <param name="withTestImages">Whether to also store the test (i.e., non ref) images.</param>
    /// <returns>Xml node representing this repository folder.</returns>
    public override XmlNode GetXmlNode(XmlNode parent, bool withTestImages, RefScreenshotStoreMode refScMode)
    {
      var node = base.GetXmlNode(parent, withTestImages, refScMode);
      node.Name = ParentFolder!=null ? "appfolder" : ElementRepository.RootFolderXmlNodeName;
      if (ParentFolder != null && folderIconCompr != defaultFolderIcon)
      {
        node.AddElementChildWithText("icon", ValueConverter.ToString(folderIconCompr));
      }
      return node;
    }

    /// <inheritdoc />
    public override void OptimizeBasePath()
    {
      // We do not want the root app folder's base path to be optimized.
    }

    /// <inheritdoc />
    public override RepositoryAppFolder GetContainingAppFolder()
    {
      return this;
    }

    /// <summary>
    /// Checks whether this repository item has the
    /// default icon or not.
    /// </summary>
    /// <returns>true if it has the default icon, false otherwise</returns>
    public bool HasDefaultFolderIcon()
    {
      return folderIconCompr == null || folderIconCompr == defaultFolderIcon;
    }

    /// <inheritdoc />
    public override RxPath GetOwnerAppFolderPath() {
      return AbsolutePath;
    }

    internal static RepositoryAppFolder Create(XmlNode node, ElementRepository owner, RepositoryFolder parentFolder)
    {
      var folder = new RepositoryAppFolder(node, owner, parentFolder);
      folder.SearchTimeout = node.Get<Duration>("searchtimeout",Configuration.Current.Repository.AppFolderTimeout);
      return folder;
    }

    internal override void AppendChangeStateHash(LongHash h) {
      base.AppendChangeStateHash(h);
      h.Add(folderIconCompr?.ToArray());
    }

    static void CollectChildItemsRecursive(RepositoryFolder folder, List<RepositoryItem> list)
    {
      foreach (var entry in folder.Children)
      {
        if (entry is RepositoryItem)
          list.Add(entry as RepositoryItem);

        if (entry is RepositoryFolder)
          CollectChildItemsRecursive(entry as RepositoryFolder, list);
      }
    }
  }
}
