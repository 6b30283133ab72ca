using System;
using Ranorex.Core;
using Ranorex.Core.Repository;



namespace Ranorex
{
	/// <summary>
	/// Ranorex Delphi adapter for element type
	/// </summary>
	public class DelphiElement: Adapter
	{
        /// <summary> 
        /// Constructor for internal and derived classes only
        /// </summary>
		protected DelphiElement() {}

        /// <summary>
        /// Constructs a new DelphiElement adapter initialized with a given <paramref name="element"/>
        /// </summary>
        /// <param name="element">Element to connect to</param>
		public DelphiElement(Element element): base(element) {
		}

		
        /// <summary>
        /// Type of the control
        /// </summary>
		public virtual string FullType { get { return GetAttributeValue<string>("fulltype"); }  }

		/// <summary>
		/// Names of the control's types as delivered in the "fulltypelineage" attribute.
		/// </summary>
		public virtual string[] FullTypeLineage { get { return GetAttributeValue<string[]>("fulltypelineage"); }  }

        /// <summary>
        /// Assigned name
        /// </summary>
		public virtual string Name { get { return GetAttributeValue<string>("name"); }  }

		/// <summary>
		/// Row index as delivered in the "row" attribute.
		/// </summary>
		public virtual int Row { get { return GetAttributeValue<int>("row"); }  }
		
        /// <summary>
        /// Type of the framework
        /// </summary>
		public virtual string Type { get { return GetAttributeValue<string>("type"); }  }
		
        /// <summary>
        /// An element is only wrapped by this adapter when it reports the "delphielement"
        /// capability.
        /// </summary>
        protected override string[] RequiredCapabilities { get { return new[] { "delphielement" }; } }

		/// <summary>
		/// Lets a path string be assigned directly to a DelphiElement variable; the element is
		/// resolved from the path at conversion time.
		/// </summary>
		public static implicit operator DelphiElement(string path) {
			return FromPath(path);
		}

		/// <summary>
		/// Resolves the path through Element.FromPath and wraps the result.
		/// </summary>
		public static DelphiElement FromPath(string path) {
			return new DelphiElement(Element.FromPath(path));
		}
		
		public static implicit operator DelphiElement(Element element) {
			return FromElement(element);
		}

		/// <summary>
		/// Wraps the element without checking its capabilities here.
		/// </summary>
		public static DelphiElement FromElement(Element element) {
			return new DelphiElement(element);
		}
	}
}
