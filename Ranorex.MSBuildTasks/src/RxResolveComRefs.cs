namespace Ranorex.MSBuildTasks
{
	using Microsoft.Build.Framework;
	using Microsoft.Build.Tasks;
	using Microsoft.Build.Utilities;
	using Ranorex.Core;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;

	/// <summary>
	/// Encapsulates the ResolveComReference task of .NET 4.5+
	/// </summary>
	public class RxResolveComRefs : Task
	{
		private bool delaySign;
		private string keyContainer;
		private string keyFile;
		private bool noClassMembers;
		private ITaskItem[] resolvedAssemblyReferences;
		private ITaskItem[] resolvedModules;
		private ITaskItem[] resolvedFiles;
		private ITaskItem[] typeLibFiles;
		private ITaskItem[] typeLibNames;
		private string stateFile;
		private string targetFrameworkVersion;
		private string wrapperOutputDirectory;

		#region Task parameters
		/// <summary>
		/// Task Parameter
		/// </summary>
		public bool DelaySign
		{
			get { return delaySign; }
			set { delaySign = value; }
		}

		/// <summary>
		/// Task Parameter
		/// </summary>
		public string KeyContainer
		{
			get { return keyContainer; }
			set { keyContainer = value; }
		}

		/// <summary>
		/// Task Parameter
		/// </summary>
		public string KeyFile
		{
			get { return keyFile; }
			set { keyFile = value; }
		}

		/// <summary>
		/// Task Parameter
		/// </summary>
		public bool NoClassMembers
		{
			get { return noClassMembers; }
			set { noClassMembers = value; }
		}

		/// <summary>
		/// Task Parameter
		/// </summary>
		public ITaskItem[] ResolvedAssemblyReferences
		{
			get { return resolvedAssemblyReferences; }
			set { resolvedAssemblyReferences = value; }
		}

		/// <summary>
		/// Task Parameter
		/// </summary>
		[Output]
		public ITaskItem[] ResolvedFiles
		{
			get { return resolvedFiles; }
			set { resolvedFiles = value; }
		}

		/// <summary>
		/// Task Parameter
		/// </summary>
		[Output]
		public ITaskItem[] ResolvedModules
		{
			get { return resolvedModules; }
			set { resolvedModules = value; }
		}

		/// <summary>
		/// Task Parameter
		/// </summary>
		public string StateFile
		{
			get { return stateFile; }
			set { stateFile = value; }
		}

		/// <summary>
		/// Task Parameter
		/// </summary>
		public string TargetFrameworkVersion
		{
			get { return targetFrameworkVersion; }
			set { targetFrameworkVersion = value; }
		}
		/// <summary>
		/// Task Parameter
		/// </summary>
		public ITaskItem[] TypeLibFiles
		{
			get { return typeLibFiles; }
			set { typeLibFiles = value; }
		}

		/// <summary>
		/// Task Parameter
		/// </summary>
		public ITaskItem[] TypeLibNames
		{
			get { return typeLibNames; }
			set { typeLibNames = value; }
		}

		/// <summary>
		/// Task Parameter
		/// </summary>
		public string WrapperOutputDirectory
		{
			get { return wrapperOutputDirectory; }
			set { wrapperOutputDirectory = value; }
		}
		#endregion

		/// <summary>
		/// Only one of these is set per run: the AppDomain when targeting v4.0, the service when
		/// using the helper process. Dispose releases whichever was used.
		/// </summary>
		private AppDomain resolveComReferenceAppDomain;
		private ResolveComReference resolveComReference;
		private IRxResolveComRefsService rxResolveComRefsService;
		private bool disposed;

		~RxResolveComRefs()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// The inner task is released in the finally block, so outputs have to be copied into local
		/// items before this method returns.
		/// </summary>
		public override bool Execute()
		{
			try
			{
				InitResolveComReferenceTask();

				var success = resolveComReference.Execute();

				// Init output correctly for msbuild
				if (success)
					InitOutput();
				else
				{
					// output for error display in visual studio
					string result = "Microsoft.Build.Tasks.ResolveComReference failed to resolve the following Com references: ";
					// TypeLibNames is used when both are set. If neither is set, no error is
					// logged and false is still returned.
					var taskItems = TypeLibNames ?? TypeLibFiles;
					if (taskItems != null)
					{
						foreach (var item in taskItems)
							result += item + "; ";
						// For items a and b this logs "...references: a; b" with the trailing "; "
						// removed.
						Log.LogError(result.TrimEnd(' ', ';'));
					}
				}

				return success;
			}
			catch (Exception e)
			{
				Log.LogErrorFromException(e);
				return false;
			}
			finally
			{
				Dispose();
			}
		}

		/// <summary>
		/// Runs only once. Failures become warnings so that cleanup never turns a finished build
		/// into an error.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				try
				{
					// should be disposed before .NET AppDomain because of xTask
					resolveComReference = null;

					// The service and the AppDomain are never both set. Disposing the service lets
					// the helper process release its side.
					if (rxResolveComRefsService != null)
					{
						rxResolveComRefsService.Dispose();
						rxResolveComRefsService = null;
					}
					else if (resolveComReferenceAppDomain != null)
					{
						AppDomain.Unload(resolveComReferenceAppDomain);
						resolveComReferenceAppDomain = null;
					}

					// clean up
					CleanupTaskItems(resolvedAssemblyReferences);
					CleanupTaskItems(resolvedModules);
					CleanupTaskItems(resolvedFiles);
					CleanupTaskItems(typeLibFiles);
					CleanupTaskItems(typeLibNames);
				}
				catch (Exception e)
				{
					Log.LogWarning("RxResolveComRefs dispose failed: " + e);
				}

				disposed = true;
			}
		}

		/// <summary>
		/// Builds local TaskItems with the same ItemSpec and metadata, so they outlive the remote
		/// originals. A null input returns null, and an empty input returns an empty array.
		/// </summary>
		private static ITaskItem[] CloneTaskItems(ITaskItem[] items)
		{
			if (items != null)
			{
				var list = new List<ITaskItem>();
				foreach (var item in items)
				{
					var taskItem = new TaskItem(item.ItemSpec);
					item.CopyMetadataTo(taskItem);
					list.Add(taskItem);
				}

				return list.ToArray();
			}
			else
				return null;
		}

		private void CleanupTaskItems(ITaskItem[] items)
		{
			// nothing to do
			if (items == null)
				return;

			// Disconnect from remote AppDomain to allow unloading the AppDomain
			// Marking as Free is not enough

			foreach (var item in items)
			{
				try
				{
					// An item that is not a MarshalByRefObject throws here. The exception is
					// caught and logged, and the loop goes on with the next item.
					System.Runtime.Remoting.RemotingServices.Disconnect((MarshalByRefObject)item);
				}
				catch (Exception e)
				{
					Log.LogWarning("Failed to disconnect task item: " + e.Message);
				}
			}
		}

		private void InitResolveComReferenceTask()
		{
			// create new AppDomain, we should unload after execution to release locked file handles of COM Interop in GAC

			if (targetFrameworkVersion == "v4.0")
			{
				// Build engine has targeted .NET 4.0 We can simply create a new AppDomain and load the interface.
				resolveComReferenceAppDomain = AppDomain.CreateDomain("ResolveComReferenceAppDomain");

				var resolveComReferenceType = typeof(ResolveComReference);
				resolveComReference = (ResolveComReference)resolveComReferenceAppDomain.CreateInstanceAndUnwrap(resolveComReferenceType.Assembly.FullName, resolveComReferenceType.FullName);
			}
			else
			{
				// Build engine has targeted .NET 4.5+ Due to incompatible build engines, we have to create a 
				// external .NET 4.5 process application which in this case provides the ResolveComReference interface.
				var location = this.GetType().Assembly.Location;

				// Starts this assembly as an executable. Its Main registers the service under that
				// new process id.
				var process = Process.Start(location);

				var sw = new Stopwatch();
				var sw2 = new Stopwatch();
				sw2.Start();
				sw.Start();

				// Polls for at most 5 seconds. If no connection is made, resolveComReference stays
				// null and the check below throws.
				while (sw.ElapsedMilliseconds < 5000)
				{
					// Resetting sw restarts the full 5-second window.
					if (sw.ElapsedMilliseconds < 0)
					{
						// due to a .NET bug (http://support.microsoft.com/kb/816646/en-us) we have to reset every 24 days
						sw.Reset();
						sw.Start();
					}

					try
					{
						// try to connect and break
						rxResolveComRefsService = IpcRemotingService.GetClientInterface<IRxResolveComRefsService>("RxResolveComRefsService_" + process.Id.ToString(), "RxResolveComRefsService");
						resolveComReference = rxResolveComRefsService.GetResolveComReferenceTack();
						break;
					}
					catch (Exception e)
					{
						// sw2 limits warnings to about one per second, so a full 5-second wait
						// logs roughly four.
						if (sw2.ElapsedMilliseconds > 1000)
						{
							sw2.Reset();
							Log.LogWarningFromException(new RanorexException("RxResolveComRefsService is not responding", e));
							sw2.Start();
						}
					}
				}
			}

			if (resolveComReference == null)
				throw new RanorexException("Failed to resolve COM references. Unable to initialize Microsoft.Build.Tasks.ResolveComReference.");

			// initialized task parameters
			resolveComReference.BuildEngine = this.BuildEngine;
			resolveComReference.DelaySign = delaySign;
			resolveComReference.KeyContainer = keyContainer;
			resolveComReference.KeyFile = keyFile;
			resolveComReference.NoClassMembers = noClassMembers;
			// this parameter can be safely changed after instantiating
			resolveComReference.ResolvedAssemblyReferences = resolvedAssemblyReferences;
			resolveComReference.StateFile = stateFile;
			resolveComReference.TypeLibFiles = typeLibFiles;
			resolveComReference.TypeLibNames = typeLibNames;
			resolveComReference.WrapperOutputDirectory = wrapperOutputDirectory;
		}

		/// <summary>
		/// Init output correctly for msbuild
		/// </summary>
		private void InitOutput()
		{
			// clone output is required for MSBuild messaging, because resolveComReference output gets destroyed if appDomain gets unloaded
			resolvedFiles = CloneTaskItems(resolveComReference.ResolvedFiles);
			resolvedModules = CloneTaskItems(resolveComReference.ResolvedModules);
		}
	}
}
