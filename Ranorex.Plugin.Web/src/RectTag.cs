namespace Ranorex
{
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class RectTag : Adapter
{
    protected RectTag()
    {
    }

    public RectTag(Element element) : base(element)
    {
      
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"recttag"}; }
    }

    public static implicit operator RectTag(string path)
    {
      return FromPath(path);
    }
    
    public static RectTag FromPath(string path)
    {
      return new RectTag(Element.FromPath(path));
    }
    
    public static implicit operator RectTag(Element element)
    {
      return FromElement(element);
    }
    
    public static RectTag FromElement(Element element)
    {
      return new RectTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
