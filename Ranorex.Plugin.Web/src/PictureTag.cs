namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class PictureTag : Adapter
{
    protected PictureTag()
    {
    }

    public PictureTag(Element element) : base(element)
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
      get { return new[]{@"picturetag"}; }
    }

    public static implicit operator PictureTag(string path)
    {
      return FromPath(path);
    }
    
    public static PictureTag FromPath(string path)
    {
      return new PictureTag(Element.FromPath(path));
    }
    
    public static implicit operator PictureTag(Element element)
    {
      return FromElement(element);
    }
    
    public static PictureTag FromElement(Element element)
    {
      return new PictureTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
