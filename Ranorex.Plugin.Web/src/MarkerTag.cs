namespace Ranorex
{
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class MarkerTag : Adapter
{
    protected MarkerTag()
    {
    }

    public MarkerTag(Element element) : base(element)
    {
      
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"markertag"}; }
    }

    public static implicit operator MarkerTag(string path)
    {
      return FromPath(path);
    }
    
    public static MarkerTag FromPath(string path)
    {
      return new MarkerTag(Element.FromPath(path));
    }
    
    public static implicit operator MarkerTag(Element element)
    {
      return FromElement(element);
    }
    
    public static MarkerTag FromElement(Element element)
    {
      return new MarkerTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
