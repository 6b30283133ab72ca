namespace b
{
  using System;
  using System.Collections;
  using System.Runtime.CompilerServices;
  using System.Runtime.ConstrainedExecution;
  using System.Security;
  
  internal class ModuleUninitializer : Stack
  {
    private static object @lock;
    
    internal static ModuleUninitializer _ModuleUninitializer;
    
    [SecuritySafeCritical()]
    internal void AddHandler(EventHandler handler)
    {
      bool lockTaken = false;
      System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
      try
      {
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        System.Threading.Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
        this.Push(handler);
      }
      finally
      {
        if (lockTaken)
        {
          System.Threading.Monitor.Exit(ModuleUninitializer.@lock);
        }
      }
    }
    
    [SecurityCritical()]
    static ModuleUninitializer()
    {
      ModuleUninitializer.@lock = new object();
      ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
    }
    
    [SecuritySafeCritical()]
    private ModuleUninitializer()
    {
      EventHandler handler = new EventHandler(this.SingletonDomainUnload);
      AppDomain.CurrentDomain.DomainUnload += handler;
      AppDomain.CurrentDomain.ProcessExit += handler;
    }
    
    [SecurityCritical()]
    [PrePrepareMethod()]
    private void SingletonDomainUnload(object source, EventArgs arguments)
    {
      bool lockTaken = false;
      System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
      try
      {
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        System.Threading.Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
        {
          System.Collections.IEnumerator enumerator = this.GetEnumerator();
          try
          {
            while (enumerator.MoveNext())
            {
              ((EventHandler)(enumerator.Current)).Invoke(source, arguments);
            }
          }
          finally
          {
            System.Collections.IEnumerator finishedEnumerator = enumerator;
            System.IDisposable disposable = finishedEnumerator as System.IDisposable;
            if ((disposable != null))
              disposable.Dispose();}
        }
      }
      finally
      {
        if (lockTaken)
        {
          System.Threading.Monitor.Exit(ModuleUninitializer.@lock);
        }
      }
    }
  }
}
