/*
 * Loads the data caches of the owning view's data connectors on a shared STA background queue and
 * reports each result back to that view on its UI thread. The Load methods filter and sort caches
 * or config wrappers, cancel any job already tracked for the same connector id, and enqueue one
 * job per config. activeDataJobs maps each connector id to its latest job. Jobs of one batch share
 * a workbook reference so that consecutive Excel jobs on one file reuse the open workbook.
 * File-change events collect file names, and a timer offers a reload once the view has focus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Humanizer;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using Timer = System.Windows.Forms.Timer;

namespace Ranorex.Controls
{
	using ComboBox = System.Windows.Forms.ComboBox;
	/// <summary>
	/// Helper class to asynchronously load data caches that belong to a data file in DataFileEditors.
	/// </summary>
	internal sealed class DataCacheService
	{
		private static readonly Logger logger = LoggerFactory.Get();

		/// <summary>
		/// Static, so every instance of this service enqueues onto the same queue; one view's jobs
		/// can wait behind another's, and IsBusy reflects the whole queue, not only this instance.
		/// </summary>
		private static readonly BackgroundJobQueueWorker dataCacheJobQueue = new BackgroundJobQueueWorker(ApartmentState.STA, "DataCacheService");

		private readonly IDataCacheView ownerView;
		/// <summary>
		/// File names reported by the watcher and not yet offered for reload; filled by
		/// OnFileChanged, drained by ReloadExternModified, cleared when FileWatchEnabled is set to
		/// false.
		/// </summary>
		private readonly HashSet<string> modifiedFiles;

		/// <summary>
		/// Latest job per connector id across all loads of this instance; entries leave on
		/// completion (unless cancelled) or in OnJobCanceled, so any entry makes IsBusy true.
		/// </summary>
		private readonly RxSyncDictionary<Guid, BackgroundJobContext> activeDataJobs;

		/// <summary>
		/// Delays reacting to file changes; each tick stops it, and it is restarted while the view
		/// lacks focus.
		/// </summary>
		private Timer filesChangedFocusTimer;

		private bool fileWatchEnabled;
		private bool closed;

		internal DataCacheService(IDataCacheView ownerView)
		{
			if (ownerView == null)
				throw new ArgumentNullException("ownerView");

			this.ownerView = ownerView;
			this.modifiedFiles = new HashSet<string>();
			this.activeDataJobs = new RxSyncDictionary<Guid, BackgroundJobContext>();

			// init ownerView
			ownerView.Disposed += OwnerView_Disposed;

			// register file watcher
			FileChangeWatcherService.Instance.FileChanged += FileChangeWatcher_FileChanged;
			FileWatchEnabled = true;

			// init reload timer
			this.filesChangedFocusTimer = new Timer();
			this.filesChangedFocusTimer.Interval = 500;
			this.filesChangedFocusTimer.Tick += filesChangedFocusTimer_Tick;
		}

		public bool IsCallbackValid
		{
			get
			{
				// Calls into the view happen only while Close has not run and the view still has a
				// window handle; the Invoke helpers and OnJobExecute rely on this check.
				return !closed && ownerView.IsHandleCreated;
			}
		}

		internal static BackgroundJobQueueWorker JobQueue
		{
			get
			{
				return dataCacheJobQueue;
			}
		}

		/// <summary>
		/// Gets a value indicating whether anything is busy.
		/// </summary>
		/// <value><c>true</c> if is busy; otherwise, <c>false</c>.</value>
		internal bool IsBusy
		{
			get
			{
				return (this.activeDataJobs.Count > 0 || dataCacheJobQueue.IsBusy);
			}
		}

		internal bool FileWatchEnabled
		{
			get
			{
				return this.fileWatchEnabled;
			}
			set
			{
				this.fileWatchEnabled = value;

				if (!value)
				{
					// Goes through Invoke because OnFileChanged changes the same set on the UI
					// thread; when the service is closed or the view has no handle, Invoke does
					// nothing and the set is left as is.
					Invoke(this.modifiedFiles.Clear);
				}
			}
		}

		/// <summary>
		/// Populates the combobox with available DataSources and None.
		/// </summary>
		internal static void SetDataConnectorComboBox(IList<DataConnectorConfigWrapper> dataConnectorConfigList, ComboBox comboBox)
		{
			// Each config becomes an item showing name and type, with the wrapper in Tag; the none
			// item is appended last and has no Tag.
			comboBox.Items.Clear();
			foreach (DataConnectorConfigWrapper configWrapper in dataConnectorConfigList)
			{
				DataSourceItem item = new DataSourceItem();
				item.Text = string.Concat(configWrapper.ConnectorName, "  -  ", configWrapper.ConnectorTypeName);
				item.Tag = configWrapper;
				comboBox.Items.Add(item);
			}

			var noneItem = new DataSourceItem();
			noneItem.Text = TestSuiteUtil.NoDataSourceName;
			comboBox.Items.Add(noneItem);
		}

		internal static DataConnectorConfigWrapper GetDataConnectorConfig(DataConnectorConfigWrapper config, IList<DataConnectorConfigWrapper> configs)
		{
			foreach (DataConnectorConfigWrapper conf in configs)
			{
				try
				{
					DataConnector connector1 = conf.DataCache.Connector;
					DataConnector connector2 = config.DataCache.Connector;
					// Matches by reference first, then by connector Id; an exception on either
					// side, such as a null DataCache, is swallowed and the next config is tried.
					// Returns null when none matches.
					if ((connector1 == connector2) || (connector1.Id == connector2.Id))
						return conf;
				}
				catch
				{
				}
			}
			return null;
		}

		internal static List<DataConnectorConfigWrapper> GetDataConnectorConfigs(TestSuite testSuite, bool deepCopyCache)
		{
			return GetDataConnectorConfigs(testSuite.DataConnectorManager.DataConnectorCaches, deepCopyCache);
		}

		internal static List<DataConnectorConfigWrapper> GetDataConnectorConfigs(IList<DataCache> dataConnectorCaches, bool deepCopyCache)
		{
			var dataConfigs = new List<DataConnectorConfigWrapper>();
			foreach (DataCache cache in dataConnectorCaches)
			{
                // With deepCopyCache the wrapper holds the result of CreateCopy instead of the
                // cache from the list.
                DataConnectorConfigWrapper cfg = new DataConnectorConfigWrapper(cache.Connector.XmlIdentifier, deepCopyCache ? cache.CreateCopy() : cache);
				dataConfigs.Add(cfg);
			}
			return dataConfigs;
		}

		internal void CancelPendingDataLoad()
		{
			// Cancel all connectors
			foreach (var job in new List<BackgroundJobContext>(activeDataJobs.Values))
			{
				job.Cancel();
			}
		}

		internal void CancelPendingDataLoad(Guid connectorId)
		{
			BackgroundJobContext jobContext;
			if (activeDataJobs.TryGetValue(connectorId, out jobContext))
			{
				if (!jobContext.Canceled)
					jobContext.Cancel();
			}
		}

		internal bool IsLoadPending(Guid connectorId)
		{
			BackgroundJobContext jobContext;
			if (activeDataJobs.TryGetValue(connectorId, out jobContext))
			{
				// A tracked job that was cancelled but not yet removed does not count as pending.
				return !jobContext.Canceled;
			}
			return false;
		}


		internal IDictionary<Guid, BackgroundJobContext> LoadCache(DataCache dataCache, DataLoadCallback onCompleteCallback = null)
		{
			var configs = new List<DataCache> { dataCache };
			return LoadInternal(SortAndFilterConfigs(configs, false), onCompleteCallback);
		}

		/// <summary>
		/// A non-null filenameFilter keeps only file connectors whose resolved name matches it
		/// ignoring case; false for loadOnlyIfRequired loads every config that has a DataCache.
		/// </summary>
		internal IDictionary<Guid, BackgroundJobContext> LoadCachesByFileName(IList<DataCache> dataCaches, string filenameFilter, DataLoadCallback onCompleteCallback = null)
		{
			return LoadInternal(SortAndFilterConfigs(dataCaches, false, filenameFilter), onCompleteCallback);
		}

		/// <summary>
		/// Passes true so ShouldLoadConfig skips caches that are already loaded as far as the view
		/// needs.
		/// </summary>
		internal IDictionary<Guid, BackgroundJobContext> LoadCachesIfRequired(IList<DataCache> dataCaches, DataLoadCallback onCompleteCallback = null)
		{
			return LoadInternal(SortAndFilterConfigs(dataCaches, true), onCompleteCallback);
		}

		internal IDictionary<Guid, BackgroundJobContext> LoadConfigsByFilename(IList<DataConnectorConfigWrapper> dataConnectorConfigs, string filenameFilter, DataLoadCallback onCompleteCallback = null)
		{
			return LoadInternal(SortAndFilterConfigs(dataConnectorConfigs, false, filenameFilter), onCompleteCallback);
		}

		internal IDictionary<Guid, BackgroundJobContext> LoadConfigsIfRequired(IList<DataConnectorConfigWrapper> dataConnectorConfigs, DataLoadCallback onCompleteCallback = null)
		{
			return LoadInternal(SortAndFilterConfigs(dataConnectorConfigs, true), onCompleteCallback);
		}

		internal void Close()
		{
			// Set first so IsCallbackValid turns false and running jobs stop calling into the
			// view.
			this.closed = true;
			FileChangeWatcherService.Instance.FileChanged -= FileChangeWatcher_FileChanged;

			if (this.filesChangedFocusTimer != null)
			{
				this.filesChangedFocusTimer.Enabled = false;
				this.filesChangedFocusTimer.Tick -= filesChangedFocusTimer_Tick;
				this.filesChangedFocusTimer.Dispose();
				this.filesChangedFocusTimer = null;
			}

			ownerView.Disposed -= OwnerView_Disposed;

			// cancel new and waiting background jobs
			this.CancelPendingDataLoad();
		}

		internal void ShowLoadDataCachesError(Exception ex, DataConnector source)
		{
			// Logs the error with its exception and shows the same text in an error box owned by
			// the view.
			string msg = string.Format(Localization.DataCacheServiceShowLoadDataCachesError2A, source.Name, ex.GetExceptionFullMessage());
			logger.Error(ex, msg);
			MessageBox.Show(ownerView, msg, TestSuiteUtil.TestSuiteDialogName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		#region internal static helper methods
		/// <summary>
		/// Returns true if connector will be auto-loaded or connector is simple connector,
		/// </summary>
		private static bool IsAutoLoad(DataConnectorConfigWrapper conFig)
		{
			// A SimpleDataConnector counts as auto-load whatever its AutoLoad flag says.
			return conFig.DataCache.Connector.AutoLoad || conFig.DataCache.Connector is SimpleDataConnector;
		}

		private static String GetConnectorFileName(DataConnectorConfigWrapper config)
		{
			// Connectors that are not file connectors yield an empty string.
			return (config.DataCache.Connector is FileDataConnector ? ((FileDataConnector)config.DataCache.Connector).ResolvedFileName : "");
		}
		#endregion

		private void FileChangeWatcher_FileChanged(object sender, FileChangeWatcher.FileChangedEventArgs e)
		{
			// The watcher's event may arrive off the UI thread; marshalling keeps modifiedFiles
			// and the timer on the view's thread.
			if (this.ownerView.InvokeRequired)
				Invoke(() => OnFileChanged(e.FileName));
			else
				OnFileChanged(e.FileName);
		}


		private void filesChangedFocusTimer_Tick(object sender, EventArgs e)
		{
			// Stopped before the prompts so the modal dialogs below do not get further ticks;
			// ReloadExternModified restarts it only when the view lacks focus.
			this.filesChangedFocusTimer.Stop();
			ReloadExternModified();
		}

		private void OnFileChanged(string fileName)
		{
			if (!this.fileWatchEnabled)
				return;
			// A HashSet, so repeated events for one file before the tick give one prompt; Start
			// has no effect while the timer already runs.
			this.modifiedFiles.Add(fileName);
			this.filesChangedFocusTimer.Start();
		}

		private void ReloadExternModified()
		{
			// Prompts wait until the view has focus: the set is kept and the timer re-armed, so
			// this check repeats every 500 ms.
			if (!this.ownerView.ContainsFocus)
			{
				this.filesChangedFocusTimer.Start();
				return;
			}

			// Iterates a copy because entries are removed inside the loop; names not among the
			// view's DataFiles stay in the set.
			var modifiedFiles = new List<string>(this.modifiedFiles);
			foreach (string fileName in modifiedFiles)
			{
				if (this.ownerView.DataFiles.Any(df => df.Equals(fileName, StringComparison.OrdinalIgnoreCase)))
				{
					// Removed before asking, so answering No also discards the change.
					this.modifiedFiles.Remove(fileName);
					DialogResult result;
					// The question is shown inside the watcher's disable context for this file,
					// which is disposed as soon as the user answers.
					using (FileChangeWatcherService.Instance.EnterDisableContext(fileName))
					{
						result = MessageBox.Show(ownerView, string.Format(Localization.DataCacheServiceFileModified1A, fileName), "Ranorex", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					}
					if (result == DialogResult.Yes)
					{
						// Only on Yes is the view asked to reload; this service does not reload
						// the file itself.
						this.ownerView.OnReloadExternModifiedFileRequested(fileName);
					}
				}
			}
		}

		/// <summary>
		/// A context object that will be used for loading the cache. The context object
		/// contains state information that needs to be accessible only for the running
		/// background job.
		/// </summary>
		private sealed class JobState
		{
			#region Constructor
			/// <summary>
			/// Carries all a job needs so the background code works from this object; the
			/// WorkbookContextRef and SafeWatch passed in are shared by all jobs of one
			/// LoadInternal batch.
			/// </summary>
			internal JobState(DataConnectorConfigWrapper dataConfig, WorkbookContextRef workbookContextRef, SafeWatch sw, DataLoadCallback onCompleteCallback)
			{
				if (dataConfig == null)
					throw new ArgumentException("dataConfig");
				this.ConnectorId = dataConfig.DataCache.Connector.Id;
				this.DataCache = dataConfig.DataCache;
				this.DataConfig = dataConfig;
				this.DataLoaded = false;
				this.LoadException = null;
				this.OnCompleteCallback = onCompleteCallback;
				this.StopWatch = sw;
				this.WorkbookContextRef = workbookContextRef;
			}
			#endregion

			#region Properties
			internal Guid ConnectorId { get; private set; }
			internal DataConnectorConfigWrapper DataConfig { get; private set; }
			internal DataCache DataCache { get; private set; }
			internal bool DataLoaded { get; set; }
			internal Exception LoadException { get; set; }
			internal DataLoadCallback OnCompleteCallback { get; private set; }
			internal SafeWatch StopWatch { get; private set; }
			#endregion
			internal WorkbookContextRef WorkbookContextRef { get; private set; }

			/// <summary>
			/// Reads and writes go through the shared ref, so a workbook opened by one job is seen
			/// by the next job of the batch.
			/// </summary>
			internal IWorkbookContext LastLoadedWorkbookContext
			{
				get
				{
					return this.WorkbookContextRef.WorkbookContext;
				}
				set
				{
					this.WorkbookContextRef.WorkbookContext = value;
				}
			}
		}

		/// <summary>
		/// Invoked on the UI thread from OnJobComplete with the job's outcome, before the view's
		/// OnLoadComplete.
		/// </summary>
		internal delegate void DataLoadCallback(bool dataLoaded, Exception loadException, BackgroundJobContext context);

		/// <summary>
		/// Container class to share a WorkbookContext value across all JobStates
		/// </summary>
		private sealed class WorkbookContextRef
		{
			internal IWorkbookContext WorkbookContext { get; set; }
		}

		#region Background Operation
		/// <summary>
		/// Existing jobs for the same connectors are cancelled first, even when the service is
		/// closed and nothing new is enqueued. The returned map holds only this batch's jobs, while
		/// activeDataJobs is overwritten per connector id so the newest job wins.
		/// </summary>
		private IDictionary<Guid, BackgroundJobContext> LoadInternal(IList<DataConnectorConfigWrapper> sortedFilteredConfigs, DataLoadCallback onCompleteCallback = null)
		{
			foreach (DataConnectorConfigWrapper config in sortedFilteredConfigs)
			{
				BackgroundJobContext pendingJobContext;
				if (activeDataJobs.TryGetValue(config.DataCache.Connector.Id, out pendingJobContext))
					pendingJobContext.Cancel();
			}

			var jobs = new RxSyncDictionary<Guid, BackgroundJobContext>();

			// setup new background operation
			if (!IsCallbackValid)
				return jobs;

			// One ref and one stopwatch per batch; because configs arrive sorted by file name,
			// Excel jobs on the same file follow each other and can reuse one open workbook.
			WorkbookContextRef workbookContextRef = new WorkbookContextRef();
			SafeWatch stopwatch = new SafeWatch();
			foreach (DataConnectorConfigWrapper config in sortedFilteredConfigs)
			{
				JobState jobState = new JobState(config, workbookContextRef, stopwatch, onCompleteCallback);
				BackgroundJobContext newJobContext = dataCacheJobQueue.Enqueue(
					OnJobExecute,
					jobState,
					OnJobComplete,
					OnJobCanceled
				);
				activeDataJobs[jobState.ConnectorId] = newJobContext;
				jobs[jobState.ConnectorId] = newJobContext;
			}
			return jobs;
		}

		private void OnJobExecute(BackgroundJobContext context)
		{
			// A job run after Close or loss of the handle does nothing and leaves DataLoaded
			// false.
			if (!IsCallbackValid)
				return;

			JobState jobState = (JobState)context.State;
			// The watch is shared by the batch and reset in OnJobComplete.
			jobState.StopWatch.Start();
			try
			{
				// Blocks until the view has run OnBeforeLoadExecute on the UI thread, passing the
				// count of tracked jobs including this one.
				Invoke(() => ownerView.OnBeforeLoadExecute(context, jobState.DataCache, activeDataJobs.Count));

				// load excel file; we keep this file open as long as something is pending, this dramatically speeds up vista and avoids possible opens/closes costs
				IWorkbookContext lastLoadedWorkbookContext = jobState.LastLoadedWorkbookContext;
				// For an Excel connector whose file differs from the open workbook's, the old one
				// is closed and the new one opened; for any other connector, or when cancellation
				// is pending, an open workbook is closed.
				if (!context.CancellationPending && jobState.DataCache.Connector is ExcelDataConnector)
				{
					string filename = DataCacheService.GetConnectorFileName(jobState.DataConfig);
					if ((lastLoadedWorkbookContext == null) || (lastLoadedWorkbookContext.FileName != filename))
					{
						if (lastLoadedWorkbookContext != null)
						{
							ExcelDataConnector.CloseWorkBook(lastLoadedWorkbookContext);
						}
						jobState.LastLoadedWorkbookContext = ExcelDataConnector.GetWorkbookContext(filename);
					}
				}
				else if (lastLoadedWorkbookContext != null)
				{
					ExcelDataConnector.CloseWorkBook(lastLoadedWorkbookContext);
					jobState.LastLoadedWorkbookContext = null;
				}

				// load cache
				if (!context.CancellationPending)
				{
					// LoadRowsRequired asks the view on the UI thread; when rows are not needed
					// only columns and row count are read.
					if (LoadRowsRequired(jobState.DataConfig))
						jobState.DataCache.Load();
					else
						jobState.DataCache.LoadColumnsAndRowCount();

					// Set only when loading finished without exception; an exception is kept in
					// LoadException for the callback instead of propagating.
					jobState.DataLoaded = true;
				}
			}
			catch (Exception e)
			{
				jobState.LoadException = e;
				logger.Warn(() => "Could not load data source. " + e.Message);
			}
		}

		private void OnJobComplete(BackgroundJobContext context)
		{
			JobState jobState = (JobState)context.State;
			DataLoadCallback onCompleteCallback = jobState.OnCompleteCallback;

			// After a cancel the entry for this connector id can already belong to a newer job, so
			// only a job that was not cancelled removes it here.
			if (!context.Canceled)
				activeDataJobs.Remove(jobState.ConnectorId);
			var lastLoadedWorkbookContext = jobState.LastLoadedWorkbookContext;
			// The shared workbook is closed once no tracked job of this batch remains, or when
			// this job was cancelled.
			if (!new List<BackgroundJobContext>(activeDataJobs.Values).Any(job => ((JobState)job.State).WorkbookContextRef == jobState.WorkbookContextRef) || context.Canceled)
			{
				if (lastLoadedWorkbookContext != null)
				{
					ExcelDataConnector.CloseWorkBook(lastLoadedWorkbookContext);
					jobState.LastLoadedWorkbookContext = null;
				}
			}

			// Invoke blocks until the callback and the view's OnLoadComplete have run; the job
			// count passed excludes this job unless it was cancelled.
			Invoke(delegate
			{
				if (onCompleteCallback != null)
					onCompleteCallback(jobState.DataLoaded, jobState.LoadException, context);
				ownerView.OnLoadComplete(context, jobState.DataCache, jobState.LoadException, jobState.StopWatch.ElapsedMilliseconds, this.activeDataJobs.Count);
			});

			jobState.StopWatch.Reset();
		}

		private void OnJobCanceled(BackgroundJobContext context)
		{
			JobState jobState = (JobState)context.State;
			// A cancelled job drops its entry and closes the batch's workbook at once.
			activeDataJobs.Remove(jobState.ConnectorId);
			var lastLoadedWorkbookContext = jobState.LastLoadedWorkbookContext;
			if (lastLoadedWorkbookContext != null)
			{
				ExcelDataConnector.CloseWorkBook(lastLoadedWorkbookContext);
				jobState.LastLoadedWorkbookContext = null;
			}
		}
		#endregion

		#region helper methods

		private List<DataConnectorConfigWrapper> SortAndFilterConfigs(IList<DataCache> dataCaches, bool loadOnlyIfRequired, string filenameFilter = null)
		{
			return SortAndFilterConfigs(GetDataConnectorConfigs(dataCaches, false), loadOnlyIfRequired, filenameFilter);
		}

		private List<DataConnectorConfigWrapper> SortAndFilterConfigs(IList<DataConnectorConfigWrapper> dataConnectorConfigs, bool loadOnlyIfRequired, string filenameFilter = null)
		{
			var filteredConfigs = new List<DataConnectorConfigWrapper>();
			foreach (DataConnectorConfigWrapper conFig in dataConnectorConfigs)
			{
				if (!ShouldLoadConfig(loadOnlyIfRequired, conFig))
				{
					continue;
				}

				if (filenameFilter != null)
				{
					try
					{
						FileDataConnector connector = conFig.DataCache.Connector as FileDataConnector;
						// If resolving the file name throws, the exception is swallowed and the
						// config is kept.
						if (connector == null || !connector.ResolvedFileName.Equals(filenameFilter, StringComparison.InvariantCultureIgnoreCase))
							continue;
					}
					catch
					{
					}
				}

				filteredConfigs.Add(conFig);
			}

			// sort by filename, ascending
			filteredConfigs.Sort((x, y) =>
			{
				string fileX = GetConnectorFileName(x);
				string fileY = GetConnectorFileName(y);
				return fileX.CompareTo(fileY);
			});

			return filteredConfigs;
		}

		/// <summary>
		/// A null DataCache never loads; without loadOnlyIfRequired anything else loads. Otherwise
		/// an auto-load connector loads when a reload is flagged, when rows are needed but not
		/// loaded, or when only columns and row count are needed and either is missing; other
		/// connectors load only without cached columns. Example: auto-load, no rows needed, columns
		/// loaded, row count not loaded gives true.
		/// </summary>
		private bool ShouldLoadConfig(bool loadOnlyIfRequired, DataConnectorConfigWrapper conFig)
		{
			bool shouldLoadConfig = false;
			if (conFig.DataCache is null)
			{
				shouldLoadConfig = false;
			}
			else if (!loadOnlyIfRequired)
			{
				shouldLoadConfig = true;
			}
			else if (conFig.IsReloadDataRequired && IsAutoLoad(conFig))
			{
				shouldLoadConfig = true;
			}
			else if (IsAutoLoad(conFig))
			{
				bool requiresRows = LoadRowsRequired(conFig);
				if (requiresRows && !conFig.DataCache.Loaded)
					shouldLoadConfig = true;

				if (!requiresRows && (!conFig.DataCache.ColumnsLoaded || !conFig.DataCache.RowCountLoaded))
					shouldLoadConfig = true;
			}
			else if (!conFig.DataCache.HasAnyCachedColumns)
			{
				shouldLoadConfig = true;
			}

			return shouldLoadConfig;
		}

		/// <summary>
		/// Stays true when Invoke skips the call because the service is closed or the view has no
		/// handle.
		/// </summary>
		private bool LoadRowsRequired(DataConnectorConfigWrapper conFig)
		{
			bool loadRowsRequired = true; // default loads all rows
			Invoke(() => loadRowsRequired = ownerView.LoadRowsRequired(conFig));
			return loadRowsRequired;
		}
		#endregion

		#region Event Handlers
		private void OwnerView_Disposed(object sender, EventArgs e)
		{
			this.Close();
		}
		#endregion

		#region Invoker Methods

		/// <summary>
		/// Skips the call once IsCallbackValid is false, so callers on a background job must allow
		/// for call not running, as LoadRowsRequired does with its default.
		/// </summary>
		private void Invoke(Action call)
		{
			// This will catch the unchecked ArgumentException.
			// "Parameter is not valid" exception will be thrown when the handle is destroyed
			// in a concurrent thread. In this case turn to normal flow, because operation
			// has been cancelled.
			try
			{
				if (IsCallbackValid)
					this.ownerView.Invoke(call, null);
			}
			catch (Exception)
			{
				if (IsCallbackValid) throw;
			}
		}

		/// <summary>
		/// Same guard as Invoke, but queues the call without waiting for it.
		/// </summary>
		private void BeginInvoke(Action call)
		{
			// This will catch the unchecked ArgumentException.
			// "Parameter is not valid" exception will be thrown when the handle is destroyed
			// in a concurrent thread. In this case turn to normal flow, because operation
			// has been cancelled.
			try
			{
				if (IsCallbackValid)
					this.ownerView.BeginInvoke(call, null);
			}
			catch (Exception)
			{
				if (IsCallbackValid) throw;
			}
		}
		#endregion
	}
}
