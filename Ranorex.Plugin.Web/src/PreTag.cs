namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class PreTag : WebElement
{
    protected PreTag()
    {
    }

    public PreTag(Element element) : base(element)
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

    

    public virtual String Width
    {
        get
        {
            return base.GetAttributeValue<String>( "width");
        }
        set
        {
            base.Element.SetAttributeValue("width", value);
        }
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"pretag"}; }
    }

    public static implicit operator PreTag(string path)
    {
      return FromPath(path);
    }
    
    public static PreTag FromPath(string path)
    {
      return new PreTag(Element.FromPath(path));
    }
    
    public static implicit operator PreTag(Element element)
    {
      return FromElement(element);
    }
    
    public static PreTag FromElement(Element element)
    {
      return new PreTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
