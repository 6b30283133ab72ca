namespace Ranorex
{
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class PolylineTag : Adapter
{
    protected PolylineTag()
    {
    }

    public PolylineTag(Element element) : base(element)
    {
      
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"polylinetag"}; }
    }

    public static implicit operator PolylineTag(string path)
    {
      return FromPath(path);
    }
    
    public static PolylineTag FromPath(string path)
    {
      return new PolylineTag(Element.FromPath(path));
    }
    
    public static implicit operator PolylineTag(Element element)
    {
      return FromElement(element);
    }
    
    public static PolylineTag FromElement(Element element)
    {
      return new PolylineTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
