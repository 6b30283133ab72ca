namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class ParamTag : WebElement
{
    protected ParamTag()
    {
    }

    public ParamTag(Element element) : base(element)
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

    

    public virtual String Value
    {
        get
        {
            return base.GetAttributeValue<String>( "value");
        }
        set
        {
            base.Element.SetAttributeValue("value", value);
        }
    }

    

    public virtual String Valuetype
    {
        get
        {
            return base.GetAttributeValue<String>( "valuetype");
        }
        set
        {
            base.Element.SetAttributeValue("valuetype", value);
        }
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"paramtag"}; }
    }

    public static implicit operator ParamTag(string path)
    {
      return FromPath(path);
    }
    
    public static ParamTag FromPath(string path)
    {
      return new ParamTag(Element.FromPath(path));
    }
    
    public static implicit operator ParamTag(Element element)
    {
      return FromElement(element);
    }
    
    public static ParamTag FromElement(Element element)
    {
      return new ParamTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
