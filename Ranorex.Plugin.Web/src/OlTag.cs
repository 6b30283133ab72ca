namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class OlTag : WebElement
{
    protected OlTag()
    {
    }

    public OlTag(Element element) : base(element)
    {
      
    }

    public virtual String Reversed
    {
        get
        {
            return base.GetAttributeValue<String>( "reversed");
        }
        set
        {
            base.Element.SetAttributeValue("reversed", value);
        }
    }

    

    public virtual String Start
    {
        get
        {
            return base.GetAttributeValue<String>( "start");
        }
        set
        {
            base.Element.SetAttributeValue("start", value);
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
      get { return new[]{@"oltag"}; }
    }

    public static implicit operator OlTag(string path)
    {
      return FromPath(path);
    }
    
    public static OlTag FromPath(string path)
    {
      return new OlTag(Element.FromPath(path));
    }
    
    public static implicit operator OlTag(Element element)
    {
      return FromElement(element);
    }
    
    public static OlTag FromElement(Element element)
    {
      return new OlTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
