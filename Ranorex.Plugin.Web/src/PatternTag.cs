namespace Ranorex
{
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class PatternTag : Adapter
{
    protected PatternTag()
    {
    }

    public PatternTag(Element element) : base(element)
    {
      
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"patterntag"}; }
    }

    public static implicit operator PatternTag(string path)
    {
      return FromPath(path);
    }
    
    public static PatternTag FromPath(string path)
    {
      return new PatternTag(Element.FromPath(path));
    }
    
    public static implicit operator PatternTag(Element element)
    {
      return FromElement(element);
    }
    
    public static PatternTag FromElement(Element element)
    {
      return new PatternTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
