namespace Ranorex
{
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class MaskTag : Adapter
{
    protected MaskTag()
    {
    }

    public MaskTag(Element element) : base(element)
    {
      
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"masktag"}; }
    }

    public static implicit operator MaskTag(string path)
    {
      return FromPath(path);
    }
    
    public static MaskTag FromPath(string path)
    {
      return new MaskTag(Element.FromPath(path));
    }
    
    public static implicit operator MaskTag(Element element)
    {
      return FromElement(element);
    }
    
    public static MaskTag FromElement(Element element)
    {
      return new MaskTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
