namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class MetaTag : WebElement
{
    protected MetaTag()
    {
    }

    public MetaTag(Element element) : base(element)
    {
      
    }

    public virtual String CharSet
    {
        get
        {
            return base.GetAttributeValue<String>( "charset");
        }
        set
        {
            base.Element.SetAttributeValue("charset", value);
        }
    }

    

    public virtual String Content
    {
        get
        {
            return base.GetAttributeValue<String>( "content");
        }
        set
        {
            base.Element.SetAttributeValue("content", value);
        }
    }

    

    [OriginalDisplayName("Http-equiv")]
    public virtual String Httpequiv
    {
        get
        {
            return base.GetAttributeValue<String>( "httpequiv");
        }
        set
        {
            base.Element.SetAttributeValue("httpequiv", value);
        }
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

    

    public virtual String Scheme
    {
        get
        {
            return base.GetAttributeValue<String>( "scheme");
        }
        set
        {
            base.Element.SetAttributeValue("scheme", value);
        }
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"metatag"}; }
    }

    public static implicit operator MetaTag(string path)
    {
      return FromPath(path);
    }
    
    public static MetaTag FromPath(string path)
    {
      return new MetaTag(Element.FromPath(path));
    }
    
    public static implicit operator MetaTag(Element element)
    {
      return FromElement(element);
    }
    
    public static MetaTag FromElement(Element element)
    {
      return new MetaTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
