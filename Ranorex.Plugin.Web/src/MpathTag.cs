namespace Ranorex
{
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class MpathTag : Adapter
{
    protected MpathTag()
    {
    }

    public MpathTag(Element element) : base(element)
    {
      
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"mpathtag"}; }
    }

    public static implicit operator MpathTag(string path)
    {
      return FromPath(path);
    }
    
    public static MpathTag FromPath(string path)
    {
      return new MpathTag(Element.FromPath(path));
    }
    
    public static implicit operator MpathTag(Element element)
    {
      return FromElement(element);
    }
    
    public static MpathTag FromElement(Element element)
    {
      return new MpathTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
