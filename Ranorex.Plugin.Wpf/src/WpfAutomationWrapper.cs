/*
 * Wraps the remote WPF automation interface of one app domain and adds per-thread tree build
 * configuration and cached type and property metadata on top of it. All caches live in one Context
 * object that is reached only through a write scope, taken in a using block so it is released on
 * return or on exception. Callers reach the remote side through the Wpf property. While a cache
 * session is active, that property also opens a remote cache session for the calling thread and
 * ends it when the session context is disposed. Type info is fetched once per WpfType, and its
 * property list is indexed by name for TryGetPropertyInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Ranorex;
using Ranorex.Common;
using Ranorex.Common.Threading;
using Ranorex.Core;
using Ranorex.Core.Injection;
using Ranorex.Core.Injection.Pipes;
using IPingable = Ranorex.Core.IpcRemotingService.IPingable;
using Ranorex.Plugin.Wpf;
using Ranorex.Plugin.Wpf.Common;
using NLog;

namespace Ranorex.Plugin
{
	internal  sealed class WpfAutomationWrapper : IPingable
	{
		  private static readonly NLog.Logger log = LoggerFactory.Get();
		
		  private readonly IWpfAutomation automation;
		
		  private readonly Ranorex.Common.Threading.Locked<WpfAutomationWrapper.Context> context = Locked.From(new WpfAutomationWrapper.Context());
		
		  private sealed class Context
		{
			  public Dictionary<WpfType, WpfTypeInfo> CachedTypeInfo {get;} = new Dictionary<WpfType, WpfTypeInfo>();
			
			  public Dictionary<WpfType, Dictionary<string, WpfPropertyDescription>> CachedPropertyInfo {get;} = new Dictionary<WpfType, Dictionary<string, WpfPropertyDescription>>();
			
			  /// <summary>
			  /// Keyed by managed thread id, so each thread keeps its own configuration, which is
			  /// mirrored to the remote side by SetNewTreeBuildConfiguation.
			  /// </summary>
			  public Dictionary<int, TreeBuildConfiguration> TreeBuildConfigurations {get;} = new Dictionary<int, TreeBuildConfiguration>();
			
			
			  public Context()
			{
			}
		}
		
		  public WpfAutomationWrapper(Guid appDomainId, IWpfAutomation automation)
		{
			if (automation == null)
			{
				throw new ArgumentNullException(nameof(automation));
			}
			AppDomainId = appDomainId;
			this.automation = automation;
		}
		
		  internal Guid AppDomainId {get;}
		
		  public IWpfAutomation Wpf
		{
			get
			{
				// Each access during an active cache session starts a remote session for this
				// thread id and hooks OnDisposed to end it; outside a session the automation is
				// returned unchanged.
				int tid = Thread.CurrentThread.ManagedThreadId;
				if (CacheSessionContext.IsActive)
				{
					automation.StartCacheSession(tid);
					CacheSessionContext.CurrentContext.Disposed += OnDisposed;
				}
				return automation;
			}
		}
		
		  public TreeBuildConfiguration TreeBuildConfiguration
		{
			get
			{
				int tid = Thread.CurrentThread.ManagedThreadId;
				using (IWriteScope<WpfAutomationWrapper.Context> ctxS = context.Access())
				{
					TreeBuildConfiguration configuration;
					// On a thread's first read, the configured default is fetched and pushed to
					// the remote before it is cached, so both sides agree; the remote call is made
					// while the context scope is held.
					if (!ctxS.Value.TreeBuildConfigurations.TryGetValue(tid, out configuration))
					{
						configuration = WpfConfiguration.GetTreeBuildConfiguration();
						SetNewTreeBuildConfiguation(tid, configuration);
						ctxS.Value.TreeBuildConfigurations[tid] = configuration;
					}
					return configuration;
				}
			}
			set
			{
				// Reading the getter first may itself initialize and push the default for this
				// thread; an equal value is then skipped, which avoids a second remote call.
				if (!TreeBuildConfiguration.Equals(value))
				{
					int tid = Thread.CurrentThread.ManagedThreadId;
					// The remote side is updated before the local cache, so if the push throws,
					// the cached value stays as it was.
					SetNewTreeBuildConfiguation(tid, value);
					using (IWriteScope<WpfAutomationWrapper.Context> ctxS = context.Access())
					{
						ctxS.Value.TreeBuildConfigurations[tid] = value;
					}
				}
			}
		}
		
		  public WpfTypeInfo GetStaticTypeInfo(WpfType wpfType)
		{
			using (IWriteScope<WpfAutomationWrapper.Context> ctxS = context.Access())
			{
				return GetStaticTypeInfo(ctxS, wpfType);
			}
		}
		
		  public WpfPropertyDescription? TryGetPropertyInfo(WpfType wpfType, string propertyName)
		{
			using (IWriteScope<WpfAutomationWrapper.Context> ctxS = context.Access())
			{
				Dictionary<string, WpfPropertyDescription> properties;
				// Property maps are filled together with type info by GetStaticTypeInfo, so a miss
				// here triggers a load followed by a second lookup.
				if (!ctxS.Value.CachedPropertyInfo.TryGetValue(wpfType, out properties))
				{
					GetStaticTypeInfo(ctxS, wpfType);
					if (!ctxS.Value.CachedPropertyInfo.TryGetValue(wpfType, out properties))
					{
						return null;
					}
				}
				WpfPropertyDescription description;
				if (!properties.TryGetValue(propertyName, out description))
				{
					return null;
				}
				return description;
			}
		}
		
		  public void Ping()
		{
			((IPingable)automation).Ping();
		}
		
		  private void SetNewTreeBuildConfiguation(int tid, TreeBuildConfiguration value)
		{
			log.Trace("Set new TreeBuildConfiguration for {0}: {1}", tid, value);
			WpfResult.UnwrapWpf(this.Wpf.SetTreeBuildConfiguration(tid, value));
		}
		
		  private WpfTypeInfo GetStaticTypeInfo(IWriteScope<WpfAutomationWrapper.Context> ctxS, WpfType wpfType)
		{
			WpfTypeInfo typeInfo;
			if (!ctxS.Value.CachedTypeInfo.TryGetValue(wpfType, out typeInfo))
			{
				typeInfo = WpfResult.UnwrapWpf(automation.GetTypeInfo(wpfType));
				ctxS.Value.CachedTypeInfo[wpfType] = typeInfo;
				// The map uses the default string comparer, so property names match
				// case-sensitively; ToDictionary throws on duplicate names, and by then the type
				// info is already cached.
				ctxS.Value.CachedPropertyInfo[wpfType] = typeInfo.Properties.ToDictionary(x => x.Name);
			}
			return typeInfo;
		}
		
		  private void OnDisposed(object sender, EventArgs e)
		{
			int tid = Thread.CurrentThread.ManagedThreadId;
			// A pipe transport failure during disposal is ignored so that the handler still
			// unsubscribes itself.
			try
			{
				automation.EndCacheSession(tid);
			}
			catch (PipeTransportException)
			{
			}
			((CacheSessionContext)sender).Disposed -= OnDisposed;
		}
	}
}
