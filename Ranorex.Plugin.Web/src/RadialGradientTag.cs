namespace Ranorex
{
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class RadialGradientTag : Adapter
{
    protected RadialGradientTag()
    {
    }

    public RadialGradientTag(Element element) : base(element)
    {
      
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"radialgradienttag"}; }
    }

    public static implicit operator RadialGradientTag(string path)
    {
      return FromPath(path);
    }
    
    public static RadialGradientTag FromPath(string path)
    {
      return new RadialGradientTag(Element.FromPath(path));
    }
    
    public static implicit operator RadialGradientTag(Element element)
    {
      return FromElement(element);
    }
    
    public static RadialGradientTag FromElement(Element element)
    {
      return new RadialGradientTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
