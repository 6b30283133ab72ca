namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class MenuTag : WebElement
{
    protected MenuTag()
    {
    }

    public MenuTag(Element element) : base(element)
    {
      
    }

    public virtual String Label
    {
        get
        {
            return base.GetAttributeValue<String>( "label");
        }
        set
        {
            base.Element.SetAttributeValue("label", value);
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

    

    public virtual String Type
    {
        get
        {
            return base.GetAttributeValue<String>( "type");
        }
        set
        {
            base.Element.SetAttributeValue("type", value);
        }
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"menutag"}; }
    }

    public static implicit operator MenuTag(string path)
    {
      return FromPath(path);
    }
    
    public static MenuTag FromPath(string path)
    {
      return new MenuTag(Element.FromPath(path));
    }
    
    public static implicit operator MenuTag(Element element)
    {
      return FromElement(element);
    }
    
    public static MenuTag FromElement(Element element)
    {
      return new MenuTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
