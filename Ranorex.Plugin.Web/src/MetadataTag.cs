namespace Ranorex
{
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class MetadataTag : Adapter
{
    protected MetadataTag()
    {
    }

    public MetadataTag(Element element) : base(element)
    {
      
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"metadatatag"}; }
    }

    public static implicit operator MetadataTag(string path)
    {
      return FromPath(path);
    }
    
    public static MetadataTag FromPath(string path)
    {
      return new MetadataTag(Element.FromPath(path));
    }
    
    public static implicit operator MetadataTag(Element element)
    {
      return FromElement(element);
    }
    
    public static MetadataTag FromElement(Element element)
    {
      return new MetadataTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
