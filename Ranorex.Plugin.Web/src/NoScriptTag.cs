namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class NoScriptTag : WebElement
{
    protected NoScriptTag()
    {
    }

    public NoScriptTag(Element element) : base(element)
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

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"noscripttag"}; }
    }

    public static implicit operator NoScriptTag(string path)
    {
      return FromPath(path);
    }
    
    public static NoScriptTag FromPath(string path)
    {
      return new NoScriptTag(Element.FromPath(path));
    }
    
    public static implicit operator NoScriptTag(Element element)
    {
      return FromElement(element);
    }
    
    public static NoScriptTag FromElement(Element element)
    {
      return new NoScriptTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
