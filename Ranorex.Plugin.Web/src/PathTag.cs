namespace Ranorex
{
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class PathTag : Adapter
{
    protected PathTag()
    {
    }

    public PathTag(Element element) : base(element)
    {
      
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"pathtag"}; }
    }

    public static implicit operator PathTag(string path)
    {
      return FromPath(path);
    }
    
    public static PathTag FromPath(string path)
    {
      return new PathTag(Element.FromPath(path));
    }
    
    public static implicit operator PathTag(Element element)
    {
      return FromElement(element);
    }
    
    public static PathTag FromElement(Element element)
    {
      return new PathTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
