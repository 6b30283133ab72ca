/*
 * Opens Excel workbooks read-only through COM. Contexts that ask for the same full file path share
 * one hidden Excel instance, tracked by a static reference count. WorkbookContext gets a WbRef
 * from GetWbRefInstance, which either starts a new Excel Application and opens the file or adds a
 * reference to a live entry. The Workbook getter checks the workbook on every access and reopens
 * it when the workbook is unreachable or the file's last write time has changed since it was
 * opened. Explicit disposal lowers the count, and the last reference closes the workbook, quits
 * Excel and releases the COM objects on a background task. The one static sync lock guards all
 * shared state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Office.Interop.Excel;
using Ranorex.Core.Data;
using Ranorex.Core.Testing;
using Ranorex.Core.WinApi;
using Ranorex.Plugin;
using Properties;
using Ranorex.Common.Validation;
using Ranorex.Libs.WinApi;

namespace Ranorex.Core.Data
{
	using Path = System.IO.Path;
	[System.Security.SecuritySafeCritical]
	internal sealed class WorkbookContext : CriticalFinalizerObject, IWorkbookContext
	{
		[System.Security.SecuritySafeCritical]
		private sealed class WbRef : CriticalFinalizerObject, IDisposable
		{
			/// <summary>
			/// Reference counts keyed by the COM Workbook object. Close removes the entry outright,
			/// whatever its count.
			/// </summary>
			private static readonly Dictionary<Workbook, int> wbRefCounts = new Dictionary<Workbook, int>();
			/// <summary>
			/// Live references keyed by full path, compared case-insensitively, so "C:\a.xlsx" and
			/// "c:\A.XLSX" resolve to the same Excel instance.
			/// </summary>
			private static readonly Dictionary<string, WbRef> wbRefs = new Dictionary<string, WbRef>(StringComparer.OrdinalIgnoreCase);

			internal readonly IntPtr excelAppHwnd;
			/// <summary>
			/// The file's UTC last write time, as a file time, taken just before opening. The
			/// Workbook getter compares it with the current value to detect edits on disk.
			/// </summary>
			internal readonly long lastWriteTime;
			internal Workbook workbook;
			internal volatile bool disposed;

			private readonly string filename;
			private Application excelApp;

			/// <summary>
			/// Callers hold sync when calling this. It overwrites any disposed entry for the same
			/// path and starts the count at 1 through AddRef.
			/// </summary>
			[ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
			private WbRef(Workbook workbook, Application app, string filename, long lastWriteTime, IntPtr appHwnd)
			{
				this.lastWriteTime = lastWriteTime;
				this.filename = filename;
				this.workbook = workbook;
				excelAppHwnd = appHwnd;
				excelApp = app;

				wbRefs[filename] = this;
				AddRef();
			}

			[System.Security.SecuritySafeCritical]
			[ReliabilityContract(Consistency.MayCorruptInstance, Cer.MayFail)]
			~WbRef()
			{
				Dispose(false);
			}

			/// <summary>
			/// A workbook with no entry reads as 0, which lets AddRef tell a first reference from a
			/// later one.
			/// </summary>
			private int WbRefCount
			{
				get
				{
					lock (sync)
					{
						int count;
						wbRefCounts.TryGetValue(workbook, out count);
						return count;
					}
				}
			}

			[ReliabilityContract(Consistency.MayCorruptInstance, Cer.MayFail)]
			[System.Security.SecuritySafeCritical]
			public void Dispose()
			{
				Dispose(true);
			}

			/// <summary>
			/// Returns a WbRef for the file and adds one reference, or throws FileNotFoundException
			/// when the file does not exist.
			/// </summary>
			internal static WbRef GetWbRefInstance(string filename)
			{
				WbRef wbref;
				using (new OfficeCallContext())
				{
					lock (sync)
					{
						// Normalizing to a full path makes relative and absolute spellings of one
						// file share a single cache key.
						filename = Path.GetFullPath(filename);
						var fileInfo = new FileInfo(filename);
						if (!fileInfo.Exists)
						{
							throw new FileNotFoundException(Resources.FailedToInitWorkbook, filename);
						}
						// A disposed entry counts as absent, so a closed workbook is replaced by a
						// fresh Excel instance and is not reused.
						if (!wbRefs.TryGetValue(filename, out wbref) || wbref.disposed)
						{
							logger.Trace(() => $"Creating {nameof(WbRef)}. - Filename: {filename} - Stack Trace: {new StackTrace(true).ToString()}");
							var app = new Application();
							var wbs = app.Workbooks;
							var appHwnd = new IntPtr(app.Hwnd);
							try
							{
								// Alerts, events and link-update prompts are switched off so the
								// hidden instance never waits on a dialog nobody can see.
								app.DisplayAlerts = false;
								app.EnableEvents = false;
								app.AskToUpdateLinks = false;
								using (FileChangeWatcherService.Instance.EnterDisableContext(filename))
								{
									// Opens read-only, with IgnoreReadOnlyRecommended set to true.
									var wb = wbs.Open(filename,
									              3,
									              true,
									              Type.Missing,
									              Type.Missing,
									              Type.Missing,
									              true,
									              Type.Missing,
									              Type.Missing,
									              Type.Missing,
									              Type.Missing,
									              Type.Missing,
									              Type.Missing,
									              Type.Missing,
									              Type.Missing);
									wbref = new WbRef(wb, app, filename, fileInfo.LastWriteTimeUtc.ToFileTimeUtc(), appHwnd);
								}
							}
							catch
							{
								try
								{
									app.Quit();
								}
								catch (Exception ex)
								{
									logger.Debug(ex, "Failed to quit application object. Filename: " + filename);
								}
								SafeReleaseAndCloseExcel(new object[] {wbs, app}, appHwnd);
								throw;
							}
						}
						else
						{
							logger.Trace(() => $"Adding reference to {nameof(WbRef)}. - Filename: {filename} - Stack Trace: {new StackTrace(true).ToString()}");
							// A live entry is shared: only its count rises, and both callers get
							// the same Excel instance and workbook.
							wbref.AddRef();
						}
					}
				}
				return wbref;
			}


			/// <summary>
			/// Tears down the workbook regardless of the reference count. Setting disposed first
			/// makes later Close or Dispose calls return early. Removing the dictionary entries
			/// makes the next GetWbRefInstance open the file again.
			/// </summary>
			internal void Close()
			{
				try
				{
					if (disposed)
					{
						return;
					}
					disposed = true;
					using (new OfficeCallContext())
					{
						lock (sync)
						{
							logger.Trace(() => $"Closing {nameof(WbRef)}. - Filename: {filename} - Stack Trace: {new StackTrace(true).ToString()}");
							if (wbRefCounts != null)
							{
								wbRefCounts.Remove(workbook);
							}
							if (wbRefs != null && filename != null)
							{
								wbRefs.Remove(filename);
							}

							try
							{
								using (FileChangeWatcherService.Instance.EnterDisableContext(filename))
								{
									workbook.Close(false, Type.Missing, Type.Missing);
								}
							}
							catch (Exception ex)
							{
								logger.Debug(ex, "Failed To close workbook. Filename: " + filename);
							}

							// Captures the COM references before the fields are nulled, so the
							// background release still has them.
							object[] oldObjects = new object[] {workbook, excelApp};

							try
							{
								// Excel is quit only while its main window still exists and is
								// hidden, so an instance the user has made visible stays open.
								if (IsAppRunningAndNotVisible(excelAppHwnd))
								{
									excelApp.Interactive = false;
									excelApp.Quit();
								}
							}
							catch (Exception ex)
							{
								logger.Debug(ex, "Failed to quit application object. Filename: " + filename);
							}
							try
							{
								SafeReleaseAndCloseExcel(oldObjects, excelAppHwnd);
								excelApp = null;
								workbook = null;
							}
							catch (Exception ex)
							{
								logger.Debug(ex, "Failed to release application object: Filename: " + filename);
							}
						}
					}
				}
				catch (Exception ex)
				{
					logger.Debug(ex, "Failed to close and release workbook and application object. Filename: " + filename);
				}
			}

			/// <summary>
			/// Releases the COM objects and ends the Excel process on a thread-pool task. Wait(0)
			/// does not block, so the caller returns without waiting for the release.
			/// </summary>
			private static void SafeReleaseAndCloseExcel(object[] objs, IntPtr excelAppHwnd)
			{
				objs.CheckNotNullOrEmpty(nameof(objs));
				var releaseRunning = new ManualResetEventSlim(false);

				Action release = () =>
				{
					try
					{
						releaseRunning.Set();
						foreach (object o in objs)
						{
							Marshal.FinalReleaseComObject(o);
						}
					}
					catch (Exception ex)
					{
						logger.Debug(ex, "Failed To release COM Object.");
					}
					try
					{
						if (IsAppRunningAndNotVisible(excelAppHwnd))
						{
							int processId;
							// Windows exposes the owning process through the window handle, which
							// is how the process to close or kill is found.
							Win32.GetWindowThreadProcessId(excelAppHwnd, out processId); // this gets the process owning excelApp
							var p = Process.GetProcessById(processId);
							p.CloseMainWindow();
							// Gives Excel WaitTimeout (10 s) to exit after CloseMainWindow, then
							// kills it.
							if (!p.WaitForExit(WaitTimeout))
							{
								logger.Warn("Killing excel process, instance failed to shut down on its own.");
								p.Kill();
							}
						}
					}
					catch (Exception ex)
					{
						logger.Debug(ex, "Failed to close Excel: ");
					}
				};
				Task.Run(release);
				releaseRunning.Wait(0);
			}

			private static bool IsAppRunningAndNotVisible(IntPtr excelAppHwnd)
			{
				return Win32.IsWindow(excelAppHwnd) && ((WindowStyles)Win32.GetWindowStyle(excelAppHwnd) & WindowStyles.WS_VISIBLE) == 0;
			}

			/// <summary>
			/// Runs under sync. A first reference stores 1, and each later one increments the
			/// existing entry.
			/// </summary>
			private void AddRef()
			{
				lock (sync)
				{
					if (WbRefCount == 0)
					{
						wbRefCounts[workbook] = 1;
					}
					else
					{
						wbRefCounts[workbook]++;
					}
				}
			}

			/// <summary>
			/// Explicit disposal closes only when this is the last reference (count 1 or less) and
			/// otherwise decrements. For example, with count 2, one Dispose leaves 1 and Excel
			/// keeps running. The finalizer path calls Close directly.
			/// </summary>
			[ReliabilityContract(Consistency.MayCorruptInstance, Cer.MayFail)]
			[System.Security.SecuritySafeCritical]
			private void Dispose(bool disposing)
			{
				if (disposed)
				{
					return;
				}
				if (disposing)
				{
					lock (sync)
					{
						if (WbRefCount <= 1)
						{
							Close();
						}
						else
						{
							logger.Trace(() => "Disposing WbRef. Stack Trace: " + new StackTrace(true).ToString());
							wbRefCounts[workbook]--;
						}
					}
				}
				else
				{
					Close();
				}
			}
		}

		/// <summary>
		/// Used by the background release in SafeReleaseAndCloseExcel.
		/// </summary>
		private const int WaitTimeout = 10000; // 10 s

		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
		/// <summary>
		/// One lock shared by the outer class and by WbRef's static dictionaries and counts.
		/// </summary>
		private static readonly object sync = new object();

		private readonly string filename;
		private readonly int hashCode;
		private WbRef wbRef;
		private volatile bool disposed;

		/// <summary>
		/// Throws FileNotFoundException for a missing file. The hash mixes the path with the Excel
		/// window handle, so two contexts sharing a WbRef under the same path string get equal
		/// hashes.
		/// </summary>
		internal WorkbookContext(string filename)
		{
			this.filename = filename;
			wbRef = WbRef.GetWbRefInstance(filename);
			hashCode = filename.GetHashCode();
			hashCode = (hashCode*53) ^ wbRef.excelAppHwnd.GetHashCode();
		}

		[System.Security.SecuritySafeCritical]
		[ReliabilityContract(Consistency.MayCorruptInstance, Cer.MayFail)]
		~WorkbookContext()
		{
			// Logs when the context is finalized while its shared reference is still open, meaning
			// Dispose was never called.
			if (wbRef != null && !wbRef.disposed)
			{
				logger.Error(() => "WorkbookContext finalizer called and the instance is not disposed. ");
			}
			Dispose(false);
		}

		/// <summary>
		/// Throws ObjectDisposedException after Dispose. A missing reference, an unreadable Name,
		/// or a file whose write time has changed marks the workbook stale. A stale workbook
		/// triggers a reopen, so callers always receive a current workbook.
		/// </summary>
		public Workbook Workbook
		{
			get
			{
				lock (sync)
				{
					if (disposed)
					{
						throw new ObjectDisposedException(typeof (WorkbookContext).ToString());
					}
					bool isValidWorkbook = false;
					try
					{
						isValidWorkbook = wbRef != null && !wbRef.disposed && wbRef.workbook.Name != null;
						if (isValidWorkbook)
						{
							if (File.GetLastWriteTimeUtc(filename).ToFileTimeUtc() != wbRef.lastWriteTime)
							{
								isValidWorkbook = false;
							}
						}
					}
					catch (Exception ex)
					{
						// A COM exception here leaves isValidWorkbook false, which forces the
						// reopen below.
						logger.Debug(ex, "Workbook is inaccessible");
					}
					if (!isValidWorkbook)
					{
						// Close shuts the shared WbRef for every context holding it. Those
						// contexts then see it as disposed and reopen on their next access.
						Close();
						wbRef = WbRef.GetWbRefInstance(FileName);
					}

					return wbRef.workbook;
				}
			}
		}

		public string FileName
		{
			get { return filename; }
		}

		public static bool operator ==(WorkbookContext first, WorkbookContext second)
		{
			if (ReferenceEquals(first, null))
			{
				return ReferenceEquals(second, null);
			}
			return first.Equals(second);
		}

		public static bool operator !=(WorkbookContext first, WorkbookContext second)
		{
			return !(first == second);
		}

		[System.Security.SecuritySafeCritical]
		[ReliabilityContract(Consistency.MayCorruptInstance, Cer.MayFail)]
		public void Dispose()
		{
			Dispose(true);
		}

		public override bool Equals(object obj)
		{
			var wb = obj as WorkbookContext;
			return wb != null && Equals(wb);
		}

		/// <summary>
		/// Two contexts are equal only when they hold the same WbRef instance, have identical path
		/// strings (case-sensitive) and share the same disposed state. The hash comparison rejects
		/// most mismatches cheaply.
		/// </summary>
		public bool Equals(IWorkbookContext other)
		{
			var wb = other as WorkbookContext;
			if (wb == null)
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			
			return hashCode == wb.hashCode &&
			       Equals(wbRef, wb.wbRef) &&
			       Equals(filename, other.FileName) &&
			       disposed.Equals(wb.disposed);
		}

		public override int GetHashCode()
		{
			return hashCode;
		}

		/// <summary>
		/// Closes the shared workbook immediately, ignoring other holders, and drops this context's
		/// reference. Failures are logged and not thrown.
		/// </summary>
		internal void Close()
		{
			lock (sync)
			{
				try
				{
					if (disposed || wbRef == null)
					{
						return;
					}
					wbRef.Close();
					wbRef = null;
				}
				catch (Exception ex)
				{
					logger.Debug(ex, "Failed to close Workbook.");
				}
			}
		}

		[System.Security.SecuritySafeCritical]
		[ReliabilityContract(Consistency.MayCorruptInstance, Cer.MayFail)]
		private void Dispose(bool disposing)
		{
			try
			{
				if (disposed)
				{
					return;
				}
				disposed = true;
				if (wbRef != null)
				{
					wbRef.Dispose();
				}

				if (disposing)
				{
					GC.SuppressFinalize(this);
				}
			}
			catch (Exception ex)
			{
				logger.Debug(ex, "Failed to Dispose WorkbookContext. ");
			}
			finally
			{
				wbRef = null;
			}
		}
	}
}
