namespace Ranorex
{
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class MissingGlyphTag : Adapter
{
    protected MissingGlyphTag()
    {
    }

    public MissingGlyphTag(Element element) : base(element)
    {
      
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"missingglyphtag"}; }
    }

    public static implicit operator MissingGlyphTag(string path)
    {
      return FromPath(path);
    }
    
    public static MissingGlyphTag FromPath(string path)
    {
      return new MissingGlyphTag(Element.FromPath(path));
    }
    
    public static implicit operator MissingGlyphTag(Element element)
    {
      return FromElement(element);
    }
    
    public static MissingGlyphTag FromElement(Element element)
    {
      return new MissingGlyphTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
