namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class NavTag : WebElement
{
    protected NavTag()
    {
    }

    public NavTag(Element element) : base(element)
    {
      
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
      get { return new[]{@"navtag"}; }
    }

    public static implicit operator NavTag(string path)
    {
      return FromPath(path);
    }
    
    public static NavTag FromPath(string path)
    {
      return new NavTag(Element.FromPath(path));
    }
    
    public static implicit operator NavTag(Element element)
    {
      return FromElement(element);
    }
    
    public static NavTag FromElement(Element element)
    {
      return new NavTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
