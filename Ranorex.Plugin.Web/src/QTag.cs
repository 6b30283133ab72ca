namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class QTag : WebElement
{
    protected QTag()
    {
    }

    public QTag(Element element) : base(element)
    {
      
    }

    public virtual String Cite
    {
        get
        {
            return base.GetAttributeValue<String>( "cite");
        }
        set
        {
            base.Element.SetAttributeValue("cite", value);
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
      get { return new[]{@"qtag"}; }
    }

    public static implicit operator QTag(string path)
    {
      return FromPath(path);
    }
    
    public static QTag FromPath(string path)
    {
      return new QTag(Element.FromPath(path));
    }
    
    public static implicit operator QTag(Element element)
    {
      return FromElement(element);
    }
    
    public static QTag FromElement(Element element)
    {
      return new QTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
