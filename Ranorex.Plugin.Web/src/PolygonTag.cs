namespace Ranorex
{
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class PolygonTag : Adapter
{
    protected PolygonTag()
    {
    }

    public PolygonTag(Element element) : base(element)
    {
      
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"polygontag"}; }
    }

    public static implicit operator PolygonTag(string path)
    {
      return FromPath(path);
    }
    
    public static PolygonTag FromPath(string path)
    {
      return new PolygonTag(Element.FromPath(path));
    }
    
    public static implicit operator PolygonTag(Element element)
    {
      return FromElement(element);
    }
    
    public static PolygonTag FromElement(Element element)
    {
      return new PolygonTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
