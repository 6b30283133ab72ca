namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class OutputTag : WebElement
{
    protected OutputTag()
    {
    }

    public OutputTag(Element element) : base(element)
    {
      
    }

    public virtual String For
    {
        get
        {
            return base.GetAttributeValue<String>( "for");
        }
        set
        {
            base.Element.SetAttributeValue("for", value);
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
      get { return new[]{@"outputtag"}; }
    }

    public static implicit operator OutputTag(string path)
    {
      return FromPath(path);
    }
    
    public static OutputTag FromPath(string path)
    {
      return new OutputTag(Element.FromPath(path));
    }
    
    public static implicit operator OutputTag(Element element)
    {
      return FromElement(element);
    }
    
    public static OutputTag FromElement(Element element)
    {
      return new OutputTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
