namespace Ranorex.Core.Testing
{
  /// <summary>
  /// OBSOLETE.
  /// Used to mark a testmodule as setup, teardown or execute module.
  /// </summary>
  public enum ModuleExecType
  {
    /// <summary>testmodule is executed during a test run.</summary>
    Execute = 0,
    /// <summary>testmodule is executed once before the first run iteration.
    /// NOTE: Setup testmodules are obsolete and not supported anymore</summary>
    Setup,
    /// <summary>testmodule is executed once after the last run iteration.
    /// NOTE: Teardown testmodules are obsolete and not supported anymore</summary>
    Teardown,
    /// <summary>testmodule is moved back from a setup or teardown region to its parent container.</summary>
    Parent
  }
}
