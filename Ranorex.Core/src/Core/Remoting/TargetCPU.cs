namespace Ranorex.Core.Remoting
{
    /// <summary>
    /// Should be kept synchronized with RxTool TargetCPU enumeration 
    /// </summary>
    internal enum TargetCPU
    {
      None,
      /// <summary>
      /// Any architecture
      /// </summary>
      Any,
      /// <summary>
      /// X86 architecture
      /// </summary>
      x86,
      /// <summary>
      /// X64 architecture preferred
      /// </summary>
      x64Preferred,
      /// <summary>
      /// X86 architecture only
      /// </summary>
      Pinned_X86,
      /// <summary>
      /// X64 architecture only
      /// </summary>
      Pinned_X64
    }


}
