namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class MainTag : Adapter
{
    protected MainTag()
    {
    }

    public MainTag(Element element) : base(element)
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
      get { return new[]{@"maintag"}; }
    }

    public static implicit operator MainTag(string path)
    {
      return FromPath(path);
    }
    
    public static MainTag FromPath(string path)
    {
      return new MainTag(Element.FromPath(path));
    }
    
    public static implicit operator MainTag(Element element)
    {
      return FromElement(element);
    }
    
    public static MainTag FromElement(Element element)
    {
      return new MainTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
