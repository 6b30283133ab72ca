namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class MarkTag : WebElement
{
    protected MarkTag()
    {
    }

    public MarkTag(Element element) : base(element)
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
      get { return new[]{@"marktag"}; }
    }

    public static implicit operator MarkTag(string path)
    {
      return FromPath(path);
    }
    
    public static MarkTag FromPath(string path)
    {
      return new MarkTag(Element.FromPath(path));
    }
    
    public static implicit operator MarkTag(Element element)
    {
      return FromElement(element);
    }
    
    public static MarkTag FromElement(Element element)
    {
      return new MarkTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
