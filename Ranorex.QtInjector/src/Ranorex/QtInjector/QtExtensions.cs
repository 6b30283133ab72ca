/*
 * Declares two serializable data records and a Qt widget automation pair. QtWidgetAutomation is a
 * MarshalByRefObject whose shown query methods each wrap the same-named QtWidgetAutomationImpl
 * method in a CallFunc delegate. Each runs that delegate through one shared
 * MainThreadInvokerControl and returns its result unchanged. Ping is the one method that answers
 * directly without the invoker. Both objects are built together in the QtWidgetAutomation
 * constructor, so impl and invoker are set before any forwarding call.
 */
namespace Ranorex.QtInjector {

  using Ranorex.Core;
  using Invoker = Ranorex.Core.Invoker;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Serializable, so a returned instance crosses a remoting boundary as a copy rather than a
  /// reference.
  /// </summary>
  [Serializable]
  public class ObjInfo
  {
    public long Id;
    public string Name;
    public int Z;
    public int Index;
    public string Types;

    public override string ToString()
    {
      // For Id 5, Name "btn", Z 0, Index 2 and Types "QWidget", this gives "[Q id:5 name:btn z:0
      // index:2 types:QWidget]".
      string result = string.Format("[Q id:{0} name:{1} z:{2} index:{3} types:{4}]", Id, Name, Z, Index, Types);
      // Keeps this object reachable until its fields have been read into the string.
      GC.KeepAlive(this);
      return result;
    }
  }

  [Serializable]
  public class WebElemInfo
  {
    public long ElemId;
    public string Tag;
  }

  /// <summary>
  /// Qt Support.
  /// </summary>
  public partial class QtWidgetAutomationImpl : IQtWidgetAutomation {

    /// <summary>
    /// Set once by the constructor and never reassigned here.
    /// </summary>
    IQtBaseAutomation @base;

    public QtWidgetAutomationImpl(IQtBaseAutomation qtBase)
    {
      @base = qtBase;
    }

    public virtual void Ping()
    {
    }

  }

  /// <summary>
  /// Remotable facade; callers get a reference, not a copy, and the returned ObjInfo values come
  /// back serialized.
  /// </summary>
  public class QtWidgetAutomation : MarshalByRefObject, IQtWidgetAutomation {

    /// <summary>
    /// Shared by every forwarding method; assigned only in the constructor.
    /// </summary>
    private MainThreadInvokerControl invoker;
    private QtWidgetAutomationImpl impl;

    public QtWidgetAutomation(IQtBaseAutomation @base, MainThreadInvokerControl invoker)
    {
      impl = new QtWidgetAutomationImpl(@base);
      this.invoker = invoker;
    }

    public virtual ObjInfo GetWidgetFromHandle(System.IntPtr a0)
    {
      QtWidgetAutomationImpl target = this.impl;
      // The handle is passed unchanged to the impl method through the invoker, and its result is
      // returned as is.
      ObjInfo ret = this.invoker.Call<ObjInfo, System.IntPtr>(new Invoker.CallFunc<ObjInfo, System.IntPtr>(target.GetWidgetFromHandle), a0);
      // Keeps this proxy alive until the invoked call has returned, even though only locals are
      // used afterwards.
      GC.KeepAlive(this);
      return ret;
    }
      
    public virtual long GetHandleFromWidget(long a0)
    {
      QtWidgetAutomationImpl target = this.impl;
      long ret = this.invoker.Call<long, long>(new Invoker.CallFunc<long, long>(target.GetHandleFromWidget), a0);
      GC.KeepAlive(this);
      return ret;
    }
      
    public virtual System.Collections.Generic.IList<ObjInfo> GetWidgetFromPoint(long a0, int a1, int a2)
    {
      QtWidgetAutomationImpl target = this.impl;
      // The three arguments reach the impl method in the same order a0, a1, a2.
      System.Collections.Generic.IList<ObjInfo> ret = this.invoker.Call<System.Collections.Generic.IList<ObjInfo>, long, int, int>(new Invoker.CallFunc<System.Collections.Generic.IList<ObjInfo>, long, int, int>(target.GetWidgetFromPoint), a0, a1, a2);
      GC.KeepAlive(this);
      return ret;
    }
      
    public virtual System.Collections.Generic.IList<ObjInfo> GetChildren(long a0)
    {
      QtWidgetAutomationImpl target = this.impl;
      System.Collections.Generic.IList<ObjInfo> ret = this.invoker.Call<System.Collections.Generic.IList<ObjInfo>, long>(new Invoker.CallFunc<System.Collections.Generic.IList<ObjInfo>, long>(target.GetChildren), a0);
      GC.KeepAlive(this);
      return ret;
    }
      
    public virtual object GetWidgetProperty(long a0, string a1)
    {
      QtWidgetAutomationImpl target = this.impl;
      object ret = this.invoker.Call<object, long, string>(new Invoker.CallFunc<object, long, string>(target.GetWidgetProperty), a0, a1);
      GC.KeepAlive(this);
      return ret;
    }
      
    public virtual bool SetWidgetProperty(long a0, string a1, object a2)
    {
      QtWidgetAutomationImpl target = this.impl;
      bool ret = this.invoker.Call<bool, long, string, object>(new Invoker.CallFunc<bool, long, string, object>(target.SetWidgetProperty), a0, a1, a2);
      GC.KeepAlive(this);
      return ret;
    }
      
    public virtual object GetWidgetItemProperty(long a0, long a1, string a2, int a3, int a4)
    {
      QtWidgetAutomationImpl target = this.impl;
      object ret = this.invoker.Call<object, long, long, string, int, int>(new Invoker.CallFunc<object, long, long, string, int, int>(target.GetWidgetItemProperty), a0, a1, a2, a3, a4);
      GC.KeepAlive(this);
      return ret;
    }
      
    public virtual object GetWidgetTreeItemProperty(long a0, long a1, string a2, System.Collections.Generic.IList<int> a3)
    {
      QtWidgetAutomationImpl target = this.impl;
      // The index list is handed on as the same reference, with no copy made here.
      object ret = this.invoker.Call<object, long, long, string, System.Collections.Generic.IList<int>>(new Invoker.CallFunc<object, long, long, string, System.Collections.Generic.IList<int>>(target.GetWidgetTreeItemProperty), a0, a1, a2, a3);
      GC.KeepAlive(this);
      return ret;
    }
      
    public virtual object GetWidgetGfxItemProperty(long a0, long a1, string a2, System.Collections.Generic.IList<int> a3)
    {
      QtWidgetAutomationImpl target = this.impl;
      object ret = this.invoker.Call<object, long, long, string, System.Collections.Generic.IList<int>>(new Invoker.CallFunc<object, long, long, string, System.Collections.Generic.IList<int>>(target.GetWidgetGfxItemProperty), a0, a1, a2, a3);
      GC.KeepAlive(this);
      return ret;
    }
    /// <summary>
    /// Returns at once without going through the invoker.
    /// </summary>
    public virtual void Ping()
    {
    }
    /// <summary>
    /// A null lease tells .NET remoting never to expire this object, so the registered instance
    /// stays reachable for the life of the process.
    /// </summary>
    public override object InitializeLifetimeService()
    {
      return null;
    }
  }
}
