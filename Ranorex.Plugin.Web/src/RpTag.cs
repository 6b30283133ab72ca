namespace Ranorex
{
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class RpTag : WebElement
{
    protected RpTag()
    {
    }

    public RpTag(Element element) : base(element)
    {
      
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"rptag"}; }
    }

    public static implicit operator RpTag(string path)
    {
      return FromPath(path);
    }
    
    public static RpTag FromPath(string path)
    {
      return new RpTag(Element.FromPath(path));
    }
    
    public static implicit operator RpTag(Element element)
    {
      return FromElement(element);
    }
    
    public static RpTag FromElement(Element element)
    {
      return new RpTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
