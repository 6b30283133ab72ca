using System;
using System.Collections.Generic;
using System.Threading;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Libs;
using Ranorex.Libs.Threading;

namespace Ranorex
{
    /// <summary>
    /// A popup watcher can be used to automatically detect and close annoying popup dialogs.
    /// Use one of the Watch() methods to specify what items or paths to watch.
    /// Call Start() to start watching and Stop() to terminate.
    /// </summary>
    /// <remarks>
    /// The PopupWatcher runs on its own thread and is able to interact with popups automatically while
    /// your test script is running. The popup watcher allows you to watch for popups based on their
    /// add-in path, repository item or windows item.
    /// You simply need to assign callback functions to be called when a specific
    /// popup has been detected.
    /// </remarks>
    public sealed class PopupWatcher : IDisposable
    {
        static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();
        static readonly string THREAD_NAME = "Ranorex Popup Watcher";
        Thread runner;
        volatile bool running;
        private readonly object infoLock = new object();
    
        readonly Dictionary<RepoItemInfo, PopupItemCallback> watchedInfos = new Dictionary<RepoItemInfo, PopupItemCallback>();
        readonly Dictionary<RxPath, PopupPathCallback> watchedPaths = new Dictionary<RxPath, PopupPathCallback>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PopupWatcher"/> class.
        /// </summary>
        public PopupWatcher()
        {
            ReportCategory = "Popup Watcher";
            EnableReportMessages = true;
            UpdateInterval = Duration.FromMilliseconds(300);
            RestoreActiveWindow = true;
            Report.CustomCategoryStyles[ReportCategory] = "background-color: #c0d0f0";
        }

        /// <summary>
        /// Gets or sets a value indicating whether report messages should be produced 
        /// when a popup has been found.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if reporting popups is enabled; otherwise, <see langword="false"/>.
        /// </value>
        public bool EnableReportMessages{ get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether to restore the active window after
        /// the popup window has been interacted with.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the active window should be restored; otherwise, <see langword="false"/>.
        /// </value>
        public bool RestoreActiveWindow{ get; set; }
        /// <summary>
        /// Gets or sets the report category.
        /// </summary>
        /// <value>The report category.</value>
        public string ReportCategory{ get; set; }
        /// <summary>
        /// Gets or sets the update interval.
        /// </summary>
        /// <value>The update interval.</value>
        public Duration UpdateInterval{ get; set; }
        
        /// <summary>
        /// Watches for a specific window item in the active Application Under Test.
        /// </summary>
        /// <remarks>
        /// If you just need to click on certain buttons on popup dialogs then the
        /// WatchAndClick() methods that let you directly specify the item to click
        /// might be easier to use.
        /// </remarks>
        /// <example>
        /// The following code shows a small example that uses this method.
        /// <code>
        /// this.popupWatcher = new Ranorex.PopupWatcher();
        /// this.popupWatcher.WatchAndClick(repo.AppDlg.TextBox, repo.AppDlg.ButtonAction1);
        /// this.popupWatcher.WatchAndClick(repo.AppDlg.TextBox, repo.AppDlg.ButtonAction2);
        /// this.popupWatcher.Start();
        /// </code>
        /// </example>
        /// <param name="watchedItem">The watched item.</param>
        /// <param name="clickedItem">The clicked item.</param>
        public void WatchAndClick(RepoGenBaseFolder watchedItem, RepoItemInfo clickedItem)
        {
            WatchAndClick(new RepoItemInfo(watchedItem, RepositoryFolder.SelfKeyword, RxPath.Parse(string.Empty), RxPath.Parse(string.Empty), Duration.Zero, null, watchedItem.GetMetaInfos()["id"]), clickedItem);
        }
        /// <summary>
        /// Watches for a specific window item in the active Application Under Test.
        /// </summary>
        /// <remarks>
        /// This method lets you specify an item that should be watched and an item that
        /// should be clicked automatically when the watched item has been detected.
        /// </remarks>
        /// <param name="watchedItem">The watched item.</param>
        /// <param name="clickedItem">The clicked item.</param>
        /// <example>
        /// The following code shows a small example that uses this method.
        /// <code>
        /// this.popupWatcher = new Ranorex.PopupWatcher();
        /// this.popupWatcher.WatchAndClick(new RepoItemInfo(repo.AppDlg.TextBox, RepositoryFolder.SelfKeyword), new RepoItemInfo(repo.AppDlg.ButtonAction1));
        /// this.popupWatcher.WatchAndClick(new RepoItemInfo(repo.AppDlg.TextBox, RepositoryFolder.SelfKeyword), new RepoItemInfo(repo.AppDlg.ButtonAction2));
        /// this.popupWatcher.Start();
        /// </code>
        /// </example>
        public void WatchAndClick(RepoItemInfo watchedItem, RepoItemInfo clickedItem)
        {
            Watch(watchedItem, (i, e)=>
            {
                Report.Log(ReportLevel.Info, ReportCategory, "Click on item '" + clickedItem.FullName + "'.", clickedItem);
    
                var target = clickedItem.CreateAdapter<Unknown>(false);
                if(target != null) {
                    target.Click();
                }
                else {
                    Report.Log(ReportLevel.Warn, ReportCategory, "Item '" + clickedItem.FullName + "' could not be found.", clickedItem);
                }
            });
        }
        
        /// <summary>
        /// Watches for the window item repository item defined by the provided index.
        /// </summary>
        /// <remarks>
        /// The RepoItemInfo class allows you to add additional criteria that have to be
        /// matched while searching for the item.
        /// </remarks>
        /// <example>
        /// The following code shows a small example that uses this method.
        /// <code>
        /// this.popupWatcher = new Ranorex.PopupWatcher();
        /// this.popupWatcher.Watch( new RepoItemInfo(repo.AppDlg.TextBox, RepositoryFolder.SelfKeyword ),
        ///                          (i,e) => Report.Log(ReportLevel.Info, "popup", "AppDlg.TextBox found!", i));
        /// this.popupWatcher.Start();
        /// </code>
        /// </example>
        /// <param name="watchedItem">Watched item.</param>
        /// <param name="callback">Callback method.</param>
        public void Watch(RepoGenBaseFolder watchedItem, PopupItemCallback callback)
        {
            Watch(new RepoItemInfo(watchedItem, RepositoryFolder.SelfKeyword, RxPath.Parse(string.Empty), RxPath.Parse(string.Empty), Duration.Zero, null, watchedItem.GetMetaInfos()["id"]), callback);
        }
        /// <summary>
        /// Watches for the given Ranorex path.
        /// </summary>
        /// <param name="path">Watched popup path.</param>
        /// <param name="callback">Callback method.</param>
        public void Watch(RxPath path, PopupPathCallback callback)
        {
            lock(infoLock) {
                watchedPaths[path] = callback;
            }
        }
        /// <summary>
        /// Watches for the window item repository item defined by the provided index.
        /// </summary>
        /// <remarks>
        /// use this method if you need to specify additional criteria that have to be
        /// matched while searching for the item.
        /// </remarks><example>
        /// The following code shows a small example that uses this method.
        /// <code>
        /// this.popupWatcher = new Ranorex.PopupWatcher();
        /// this.popupWatcher.Watch( new RepoItemInfo(repo.AppDlg.TextBox, RepositoryFolder.SelfKeyword ),
        ///                          (i,e) => Report.Log(ReportLevel.Info, "popup", "AppDlg.TextBox found!", i));
        /// this.popupWatcher.Start();
        /// </code>
        /// </example>
        /// <param name="watchedItem">Watched item.</param>
        /// <param name="callback">Callback method.</param>
        public void Watch(RepoItemInfo watchedItem, PopupItemCallback callback)
        {
            lock(infoLock) {
                watchedInfos[watchedItem] = callback;
            }
        }
        
        void WatchInternal()
        {
            try {
                while(running) {
                    Dictionary<RepoItemInfo, PopupItemCallback> iw;
                    Dictionary<RxPath, PopupPathCallback> pw;
                    lock(infoLock) {
                        iw = new Dictionary<RepoItemInfo, PopupItemCallback>(watchedInfos);
                        pw = new Dictionary<RxPath, PopupPathCallback>(watchedPaths);
                    }

                    using (new CacheSessionContext(true))
                    {
                        foreach (var pair in iw)
                        {
                            var popupItem = pair.Key;
                            FindPopups(pair.Value, null, popupItem.AbsolutePath, popupItem.FullName, popupItem);
                            if (!running)
                                break;
                        }

                        foreach (var pair in pw)
                        {
                            FindPopups(null, pair.Value, pair.Key, pair.Key.ToString(), null);
                            if (!running)
                                break;
                        }
                    }

                    ThreadOps.TracedSleep(UpdateInterval.Milliseconds);
                }
            }
            catch(ThreadInterruptedException) {
                // exit silently
                logger.Trace("Watcher got interrupted.");
            }
            catch(Exception exc) {
                logger.Warn(() => $"Unexpected error in popup watcher thread." +
                                  $"{exc?.ToString()}");
            }
        }
        private void FindPopups(PopupItemCallback itemCallback, PopupPathCallback pathCallback, RxPath absPath, string itemName, RepoItemInfo optionalInfo)
        {
            var elements = Host.Local.Find(absPath);
            foreach(var element in elements) {
                try {
                    if(EnableReportMessages) {
                        Report.Log(ReportLevel.Info, ReportCategory, "Found popup dialog '" + itemName + "'.", optionalInfo);
                    }
                    Element oldActiveForm = null;
                    if(RestoreActiveWindow) {
                        var forms = Host.Local.Find(RxPath.Parse("/form[@active='true']"));
                        if(forms.Count > 0) oldActiveForm = forms[0];
                    }
                    
                    using (new CacheSessionContext(new CacheSession(false)))
                    {
                        if (itemCallback != null) 
                            itemCallback(optionalInfo, element);
                        if (pathCallback != null) 
                            pathCallback(absPath, element);
                    }

                    
                    if(oldActiveForm != null)
                        oldActiveForm.EnsureVisible();
                }
                catch(ThreadInterruptedException) {
                    throw;
                }
                catch(Exception exc) {
                    Report.Log(ReportLevel.Error, ReportCategory, "Error in popup dialog handler.", new SimpleReportMetadata("stacktrace", exc.StackTrace));
                }
            }
        }
        
        /// <summary>
        /// Starts watching for popups.
        /// </summary>
        public void Start()
        {
            if(!running) {
                logger.Info("Start to watch for popups...");
                runner = new Thread(WatchInternal);

                running = true;
                runner.SetApartmentState(ApartmentState.STA);
                runner.IsBackground = true;
                runner.Name = THREAD_NAME;
                runner.Priority = ThreadPriority.BelowNormal;
                runner.Start();
            }
        }

        /// <summary>
        /// Stops watching for popups.
        /// </summary>
        public void Stop()
        {
            if(running) {
                running = false;
                if(!runner.Join(5000)) {
                    runner.Interrupt();
                }
                runner = null;

                logger.Info("Stopped watching for popups.");
            }
        }

        /// <summary>
        /// Removes any watched items or paths.
        /// </summary>
        public void Clear()
        {
            lock(infoLock) {
                watchedInfos.Clear();
                watchedPaths.Clear();
            }
        }
        
        #region IDisposable Members
        /// <summary>
        /// Stops the popup watcher and releases all resources used.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }
        #endregion
    }
}
