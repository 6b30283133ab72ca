namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class MeterTag : WebElement
{
    protected MeterTag()
    {
    }

    public MeterTag(Element element) : base(element)
    {
      
    }

    public virtual String High
    {
        get
        {
            return base.GetAttributeValue<String>( "high");
        }
        set
        {
            base.Element.SetAttributeValue("high", value);
        }
    }

    

    public virtual String Low
    {
        get
        {
            return base.GetAttributeValue<String>( "low");
        }
        set
        {
            base.Element.SetAttributeValue("low", value);
        }
    }

    

    public virtual String Max
    {
        get
        {
            return base.GetAttributeValue<String>( "max");
        }
        set
        {
            base.Element.SetAttributeValue("max", value);
        }
    }

    

    public virtual String Min
    {
        get
        {
            return base.GetAttributeValue<String>( "min");
        }
        set
        {
            base.Element.SetAttributeValue("min", value);
        }
    }

    

    public virtual String Optimum
    {
        get
        {
            return base.GetAttributeValue<String>( "optimum");
        }
        set
        {
            base.Element.SetAttributeValue("optimum", value);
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

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"metertag"}; }
    }

    public static implicit operator MeterTag(string path)
    {
      return FromPath(path);
    }
    
    public static MeterTag FromPath(string path)
    {
      return new MeterTag(Element.FromPath(path));
    }
    
    public static implicit operator MeterTag(Element element)
    {
      return FromElement(element);
    }
    
    public static MeterTag FromElement(Element element)
    {
      return new MeterTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
