namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class ProgressTag : WebElement
{
    protected ProgressTag()
    {
    }

    public ProgressTag(Element element) : base(element)
    {
      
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
      get { return new[]{@"progresstag"}; }
    }

    public static implicit operator ProgressTag(string path)
    {
      return FromPath(path);
    }
    
    public static ProgressTag FromPath(string path)
    {
      return new ProgressTag(Element.FromPath(path));
    }
    
    public static implicit operator ProgressTag(Element element)
    {
      return FromElement(element);
    }
    
    public static ProgressTag FromElement(Element element)
    {
      return new ProgressTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
