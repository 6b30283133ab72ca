namespace Ranorex
{
    using System;
    using Ranorex.Core;
    using Ranorex.Core.Repository;
#region Ranorex Legacy Design Imports

#pragma warning disable 1591

public class ObjectTag : WebElement
{
    public virtual System.Object NativeObject
    {
        get
        {
            return base.Element.GetAttributeValue("nativeobject");
        }
    }

    protected ObjectTag()
    {
    }

    public ObjectTag(Element element) : base(element)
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

    

    public virtual String Archive
    {
        get
        {
            return base.GetAttributeValue<String>( "archive");
        }
        set
        {
            base.Element.SetAttributeValue("archive", value);
        }
    }

    

    public virtual String Classid
    {
        get
        {
            return base.GetAttributeValue<String>( "classid");
        }
        set
        {
            base.Element.SetAttributeValue("classid", value);
        }
    }

    

    public virtual String Codebase
    {
        get
        {
            return base.GetAttributeValue<String>( "codebase");
        }
        set
        {
            base.Element.SetAttributeValue("codebase", value);
        }
    }

    

    public virtual String Codetype
    {
        get
        {
            return base.GetAttributeValue<String>( "codetype");
        }
        set
        {
            base.Element.SetAttributeValue("codetype", value);
        }
    }

    

    public virtual String Data
    {
        get
        {
            return base.GetAttributeValue<String>( "data");
        }
        set
        {
            base.Element.SetAttributeValue("data", value);
        }
    }

    

    public virtual String Height
    {
        get
        {
            return base.GetAttributeValue<String>( "height");
        }
        set
        {
            base.Element.SetAttributeValue("height", value);
        }
    }

    

    public virtual String Hspace
    {
        get
        {
            return base.GetAttributeValue<String>( "hspace");
        }
        set
        {
            base.Element.SetAttributeValue("hspace", value);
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

    

    public virtual String Standby
    {
        get
        {
            return base.GetAttributeValue<String>( "standby");
        }
        set
        {
            base.Element.SetAttributeValue("standby", value);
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

    

    public virtual String Type
    {
        get
        {
            return base.GetAttributeValue<String>( "type");
        }
        set
        {
            base.Element.SetAttributeValue("type", value);
        }
    }

    

    public virtual String Vspace
    {
        get
        {
            return base.GetAttributeValue<String>( "vspace");
        }
        set
        {
            base.Element.SetAttributeValue("vspace", value);
        }
    }

    

    public virtual String Width
    {
        get
        {
            return base.GetAttributeValue<String>( "width");
        }
        set
        {
            base.Element.SetAttributeValue("width", value);
        }
    }

    protected override string[] RequiredCapabilities
    {
      get { return new[]{@"objecttag"}; }
    }

    public static implicit operator ObjectTag(string path)
    {
      return FromPath(path);
    }
    
    public static ObjectTag FromPath(string path)
    {
      return new ObjectTag(Element.FromPath(path));
    }
    
    public static implicit operator ObjectTag(Element element)
    {
      return FromElement(element);
    }
    
    public static ObjectTag FromElement(Element element)
    {
      return new ObjectTag(element);
    }
 }
 
#pragma warning restore 1591
}
#endregion
