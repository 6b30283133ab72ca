/*
 * Wraps a native source control provider DLL. The constructor loads the DLL and calls its
 * initialize export, which fills the context that later calls pass back. Uninitialize clears that
 * context and unloads the library, so it must be the last call. Each operation looks up its export
 * by name, turns it into a typed delegate and passes the integer result through Check, which
 * throws on error codes. Done then turns the provider's cancel code into false, so callers get
 * true on success and false when the user cancels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Ranorex.Addins
{
	/// <summary>
	/// Calls a source code control provider (MSSCCI) DLL: loads it, resolves its functions and keeps its context.
	/// A call that the provider answers with an error code throws an <see cref="SCCProviderException"/>.
	/// </summary>
	internal sealed class SCCWrapper
	{
		/// <summary>
		/// Name sent to the provider at initialization to identify the calling application.
		/// </summary>
		private const string CallerName = "Ranorex Studio";

		private readonly IntPtr library;
		/// <summary>
		/// Filled by the initialize call and passed to every call that takes a context; set back to
		/// zero by Uninitialize.
		/// </summary>
		private IntPtr context;
		private readonly string user;

		public SCCWrapper(string providerDllPath, string user, IntPtr hwnd)
		{
			this.user = user;
			library = SCCAPI.LoadLibrary(providerDllPath);
			if (library == IntPtr.Zero)
				throw new SCCProviderException(SCCAPI.SCC_E_INITIALIZEFAILED, "Could not load the source control provider '" + providerDllPath + "'.", "SCCWrapper");

			// Output buffers are one larger than the API's maximum lengths, leaving room for the
			// terminating null character.
			var sccName = new StringBuilder(SCCAPI.SCC_NAME_LEN + 1);
			var auxLabel = new StringBuilder(SCCAPI.SCC_AUXLABEL_LEN + 1);
			uint caps;
			int checkoutCommentLength, commentLength;
			Check(Function<SCCAPI.SccInitialize>(SCCAPI.SCCINITIALIZE)(ref context, hwnd, CallerName, sccName, out caps, auxLabel, out checkoutCommentLength, out commentLength), SCCAPI.SCCINITIALIZE);
			Capabilities = caps;
			ProviderName = sccName.ToString();
		}

		public uint Capabilities { get; private set; }

		public string ProviderName { get; private set; }

		public void Uninitialize()
		{
			try
			{
				// The finally block clears the context and frees the library even when the
				// provider reports an error, so the wrapper cannot be used after this call either
				// way.
				Check(Function<SCCAPI.SccUninitialize>(SCCAPI.SCCUNINITIALIZE)(context), SCCAPI.SCCUNINITIALIZE);
			}
			finally
			{
				context = IntPtr.Zero;
				SCCAPI.FreeLibrary(library);
			}
		}

		/// <summary>
		/// Overload that always lets the provider change the path.
		/// </summary>
		public bool GetProjectPath(SCCProviderProjectInfo projectInfo, bool isNew, IntPtr hwnd)
		{
			return GetProjectPath(projectInfo, true, isNew, hwnd);
		}

		/// <summary>Lets the provider choose (or confirm) the project of the local path; false when the user cancels.</summary>
		public bool GetProjectPath(SCCProviderProjectInfo projectInfo, bool allowChangePath, bool isNew, IntPtr hwnd)
		{
			// An empty user falls back to the user given to the constructor. Each buffer starts
			// with the current value and has room for the API maximum, because the provider may
			// rewrite it.
			var userName = new StringBuilder(string.IsNullOrEmpty(projectInfo.User) ? user : projectInfo.User, SCCAPI.SCC_USER_LEN + 1);
			var projectName = new StringBuilder(projectInfo.ProjectName ?? string.Empty, SCCAPI.SCC_PRJPATH_LEN + 1);
			var localPath = new StringBuilder(projectInfo.LocalPath ?? string.Empty, SCCAPI.SCC_PRJPATH_LEN + 1);
			var auxPath = new StringBuilder(projectInfo.AuxPath ?? string.Empty, SCCAPI.SCC_PRJPATH_LEN + 1);
			var result = Check(Function<SCCAPI.SccGetProjPath>(SCCAPI.SCCGETPROJPATH)(context, hwnd, userName, projectName, localPath, auxPath, allowChangePath, ref isNew), SCCAPI.SCCGETPROJPATH);
			// On cancel the project info keeps its old values; otherwise all four fields take the
			// provider's values.
			if (result == SCCAPI.SCC_I_OPERATIONCANCELED)
				return false;

			projectInfo.User = userName.ToString();
			projectInfo.ProjectName = projectName.ToString();
			projectInfo.LocalPath = localPath.ToString();
			projectInfo.AuxPath = auxPath.ToString();
			return true;
		}

		public bool OpenProject(SCCProviderProjectInfo projectInfo, int flags, IntPtr hwnd)
		{
			// Only the user and the aux path are read back afterwards; the project name and local
			// path are passed as plain strings.
			var userName = new StringBuilder(string.IsNullOrEmpty(projectInfo.User) ? user : projectInfo.User, SCCAPI.SCC_USER_LEN + 1);
			var auxPath = new StringBuilder(projectInfo.AuxPath ?? string.Empty, SCCAPI.SCC_PRJPATH_LEN + 1);
			var result = Check(Function<SCCAPI.SccOpenProject>(SCCAPI.SCCOPENPROJECT)(context, hwnd, userName, projectInfo.ProjectName, projectInfo.LocalPath, auxPath, string.Empty, IntPtr.Zero, flags), SCCAPI.SCCOPENPROJECT);
			projectInfo.User = userName.ToString();
			projectInfo.AuxPath = auxPath.ToString();
			// Provider errors have already thrown in Check, so false here means only that the user
			// cancelled.
			return result != SCCAPI.SCC_I_OPERATIONCANCELED;
		}

		public void CloseProject()
		{
			Check(Function<SCCAPI.SccCloseProject>(SCCAPI.SCCCLOSEPROJECT)(context), SCCAPI.SCCCLOSEPROJECT);
		}

		public bool AddFiles(string[] fileNames, SCCAPI.SCCFileType[] fileTypes, string comment, IntPtr hwnd)
		{
			// The count passed is fileNames.Length, so fileTypes is expected to pair with
			// fileNames by index.
			return Done(Check(Function<SCCAPI.SccAdd>(SCCAPI.SCCADD)(context, hwnd, fileNames.Length, fileNames, comment, fileTypes, IntPtr.Zero), SCCAPI.SCCADD));
		}

		public bool Checkout(string[] fileNames, string comment, IntPtr hwnd)
		{
			return Done(Check(Function<SCCAPI.SccCheckout>(SCCAPI.SCCCHECKOUT)(context, hwnd, fileNames.Length, fileNames, comment, 0, 0), SCCAPI.SCCCHECKOUT));
		}

		public bool Checkin(string[] fileNames, string comment, IntPtr hwnd)
		{
			return Done(Check(Function<SCCAPI.SccCheckin>(SCCAPI.SCCCHECKIN)(context, hwnd, fileNames.Length, fileNames, comment, 0, 0), SCCAPI.SCCCHECKIN));
		}

		public bool Uncheckout(string[] fileNames, IntPtr hwnd)
		{
			return Done(Check(Function<SCCAPI.SccUncheckout>(SCCAPI.SCCUNCHECKOUT)(context, hwnd, fileNames.Length, fileNames, 0, IntPtr.Zero), SCCAPI.SCCUNCHECKOUT));
		}

		/// <summary>Checks out the solution and project files below the project's local path that are controlled and not yet checked out.</summary>
		public void CheckoutProjectFiles(string localPath, IntPtr hwnd)
		{
			// Returns quietly for a missing directory, since Directory.GetFiles would throw for
			// it.
			if (!Directory.Exists(localPath))
				return;

			var files = new[] { "*.sln", "*.csproj", "*.vbproj" }
				.SelectMany(pattern => Directory.GetFiles(localPath, pattern, SearchOption.AllDirectories))
				.ToArray();
			// Keeps files whose status has the controlled bit set and the checked-out bit clear; a
			// file that is not controlled, or is already checked out, is skipped.
			var toCheckout = SccQueryInfo(files)
				.Where(s => (s.Value & SCCAPI.SccStatus.SCC_STATUS_CONTROLLED) != 0 && (s.Value & SCCAPI.SccStatus.SCC_STATUS_CHECKEDOUT) == 0)
				.Select(s => s.Key)
				.ToArray();
			// The result of Checkout is discarded, so a cancel there goes unreported.
			if (toCheckout.Length > 0)
				Checkout(toCheckout, string.Empty, hwnd);
		}

		/// <returns>the provider's answer, e.g. <see cref="SCCAPI.SCC_I_FILEDIFFERS"/></returns>
		public int Diff(string fileName, int flags, IntPtr hwnd)
		{
			// Check returns positive informational codes unchanged, so the caller can tell whether
			// the file differs.
			return Check(Function<SCCAPI.SccDiff>(SCCAPI.SCCDIFF)(context, hwnd, fileName, flags, IntPtr.Zero), SCCAPI.SCCDIFF);
		}

		public void GetFiles(string[] fileNames, int flags, IntPtr hwnd)
		{
			Check(Function<SCCAPI.SccGet>(SCCAPI.SCCGET)(context, hwnd, fileNames.Length, fileNames, flags, IntPtr.Zero), SCCAPI.SCCGET);
		}

		public void History(string[] fileNames, IntPtr hwnd)
		{
			Check(Function<SCCAPI.SccHistory>(SCCAPI.SCCHISTORY)(context, hwnd, fileNames.Length, fileNames, 0, IntPtr.Zero), SCCAPI.SCCHISTORY);
		}

		public bool SccRemove(string[] fileNames, IntPtr hwnd)
		{
			return Done(Check(Function<SCCAPI.SccRemove>(SCCAPI.SCCREMOVE)(context, hwnd, fileNames.Length, fileNames, string.Empty, 0, IntPtr.Zero), SCCAPI.SCCREMOVE));
		}

		public bool SccRename(string fileName, string newFileName, IntPtr hwnd)
		{
			return Done(Check(Function<SCCAPI.SccRename>(SCCAPI.SCCRENAME)(context, hwnd, fileName, newFileName), SCCAPI.SCCRENAME));
		}

		public void BeginBatch()
		{
			// Unlike the other calls, the batch functions take no context argument.
			Check(Function<SCCAPI.SccBeginBatch>(SCCAPI.SCCBEGINBATCH)(), SCCAPI.SCCBEGINBATCH);
		}

		public void EndBatch()
		{
			Check(Function<SCCAPI.SccEndBatch>(SCCAPI.SCCENDBATCH)(), SCCAPI.SCCENDBATCH);
		}

		public void GetCommandOptions(SCCAPI.SCCCOMMAND command, IntPtr hwnd)
		{
			Check(Function<SCCAPI.SccGetCommandOptions>(SCCAPI.SCCGETCOMMANDOPTIONS)(context, hwnd, command, IntPtr.Zero), SCCAPI.SCCGETCOMMANDOPTIONS);
		}

		public void RunScc(string[] fileNames, IntPtr hwnd)
		{
			Check(Function<SCCAPI.SccRunScc>(SCCAPI.SCCRUNSCC)(context, hwnd, fileNames.Length, fileNames), SCCAPI.SCCRUNSCC);
		}

		public void SccProperties(string fileName, IntPtr hwnd)
		{
			Check(Function<SCCAPI.SccProperties>(SCCAPI.SCCPROPERTIES)(context, hwnd, fileName), SCCAPI.SCCPROPERTIES);
		}

		/// <summary>The provider's status of each file.</summary>
		public IDictionary<string, SCCAPI.SccStatus> SccQueryInfo(string[] fileNames)
		{
			// The provider fills one status per file, in the same order as fileNames.
			var states = new SCCAPI.SccStatus[fileNames.Length];
			Check(Function<SCCAPI.SccQueryInfo>(SCCAPI.SCCQUERYINFO)(context, fileNames.Length, fileNames, states), SCCAPI.SCCQUERYINFO);
			// Keys ignore case, so paths that differ only in case share one entry and the later
			// index wins.
			var result = new Dictionary<string, SCCAPI.SccStatus>(StringComparer.OrdinalIgnoreCase);
			for (int i = 0; i < fileNames.Length; i++)
				result[fileNames[i]] = states[i];
			return result;
		}

		private T Function<T>(string name) where T : class
		{
			// The export is looked up on every call, so a missing export fails only when that
			// operation is used.
			var address = SCCAPI.GetProcAddress(library, name);
			if (address == IntPtr.Zero)
				throw new SCCProviderException(SCCAPI.SCC_E_OPNOTSUPPORTED, "The source control provider does not support '" + name + "'.", name);
			// The cast goes through object because a Delegate cannot be cast directly to a type
			// parameter constrained only to class.
			return (T)(object)Marshal.GetDelegateForFunctionPointer(address, typeof(T));
		}

		private static int Check(int result, string methodName)
		{
			// Results below SCC_OK throw with the provider's description of the code; all other
			// codes go back to the caller.
			if (result < SCCAPI.SCC_OK)
				throw new SCCProviderException(result, SCCAPI.SccErrorDescription(result), methodName);
			return result;
		}

		private static bool Done(int result)
		{
			// Any result that passed Check other than cancel counts as done.
			return result != SCCAPI.SCC_I_OPERATIONCANCELED;
		}
	}
}
