namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class NoFramesTag : WebElement
{
    protected NoFramesTag()
    {
    }

    public NoFramesTag(Element element) : base(element)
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
      get { return new[]{@"noframestag"}; }
    }

    public static implicit operator NoFramesTag(string path)
    {
      return FromPath(path);
    }
    
    public static NoFramesTag FromPath(string path)
    {
      return new NoFramesTag(Element.FromPath(path));
    }
    
    public static implicit operator NoFramesTag(Element element)
    {
      return FromElement(element);
    }
    
    public static NoFramesTag FromElement(Element element)
    {
      return new NoFramesTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
