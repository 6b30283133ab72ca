namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class PTag : WebElement
{
    protected PTag()
    {
    }

    public PTag(Element element) : base(element)
    {
      
    }

    public virtual String Align
    {
        get
        {
            return base.GetAttributeValue<String>( "align");
        }
        set
        {
            base.Element.SetAttributeValue("align", value);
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
      get { return new[]{@"ptag"}; }
    }

    public static implicit operator PTag(string path)
    {
      return FromPath(path);
    }
    
    public static PTag FromPath(string path)
    {
      return new PTag(Element.FromPath(path));
    }
    
    public static implicit operator PTag(Element element)
    {
      return FromElement(element);
    }
    
    public static PTag FromElement(Element element)
    {
      return new PTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
