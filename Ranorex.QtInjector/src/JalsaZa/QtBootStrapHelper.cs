using System;



namespace JalsaZa
{
  partial class QtBootStrapHelper 
  {
    static string GetArch(){
      if(IntPtr.Size == 4)
        return "x86";
      else 
        return "x64";
    }
    
    static string TrimEnd(string binPath, string toTrim){
      return binPath.EndsWith(toTrim)?binPath.Substring(0, binPath.Length-toTrim.Length):binPath;
    }
    
    static void BindGccSupportLibs(string binPath){
      BindSupportLib(binPath, "mingwm10.dll");
    }
  }
}
