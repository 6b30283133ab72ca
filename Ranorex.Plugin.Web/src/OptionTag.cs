namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class OptionTag : WebElement
{
    public Boolean Selected
    {
        get
        {
            return base.GetAttributeValue<String>( "selected") == "True";
        }
        set
        {
            base.Element.SetAttributeValue("selected", value ? "True" : "False");
        }
    }

    protected OptionTag()
    {
    }

    public OptionTag(Element element) : base(element)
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
    public virtual void Select()
    {
        base.Element.InvokeAction("select");
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"optiontag"}; }
    }

    public static implicit operator OptionTag(string path)
    {
      return FromPath(path);
    }
    
    public static OptionTag FromPath(string path)
    {
      return new OptionTag(Element.FromPath(path));
    }
    
    public static implicit operator OptionTag(Element element)
    {
      return FromElement(element);
    }
    
    public static OptionTag FromElement(Element element)
    {
      return new OptionTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
