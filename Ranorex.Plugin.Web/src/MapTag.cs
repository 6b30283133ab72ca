namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class MapTag : WebElement
{
    protected MapTag()
    {
    }

    public MapTag(Element element) : base(element)
    {
      
    }

    public virtual String Name
    {
        get
        {
            return base.GetAttributeValue<String>( "name");
        }
        set
        {
            base.Element.SetAttributeValue("name", value);
        }
    }

    

    public virtual String Title
    {
        get
        {
            return base.GetAttributeValue<String>( "title");
        }
        set
        {
            base.Element.SetAttributeValue("title", value);
        }
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"maptag"}; }
    }

    public static implicit operator MapTag(string path)
    {
      return FromPath(path);
    }
    
    public static MapTag FromPath(string path)
    {
      return new MapTag(Element.FromPath(path));
    }
    
    public static implicit operator MapTag(Element element)
    {
      return FromElement(element);
    }
    
    public static MapTag FromElement(Element element)
    {
      return new MapTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
