namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class OptGroupTag : WebElement
{
    protected OptGroupTag()
    {
    }

    public OptGroupTag(Element element) : base(element)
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

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"optgrouptag"}; }
    }

    public static implicit operator OptGroupTag(string path)
    {
      return FromPath(path);
    }
    
    public static OptGroupTag FromPath(string path)
    {
      return new OptGroupTag(Element.FromPath(path));
    }
    
    public static implicit operator OptGroupTag(Element element)
    {
      return FromElement(element);
    }
    
    public static OptGroupTag FromElement(Element element)
    {
      return new OptGroupTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
