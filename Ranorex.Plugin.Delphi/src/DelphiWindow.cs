using System;
using Ranorex.Core;
using Ranorex.Core.Repository;



namespace Ranorex
{
	/// <summary>
	/// Ranorex Delphi adapter for window type
	/// </summary>
	public class DelphiWindow: Adapter
	{
        /// <summary> 
        /// Constructor for internal and derived classes only
        /// </summary>
		protected DelphiWindow() {}

        /// <summary>
        /// Constructs a new DelphiWindow adapter initialized with a given <paramref name="element"/>
        /// </summary>
        /// <param name="element">Element to connect to</param>
		public DelphiWindow(Element element): base(element) {
		}

		
        /// <summary>
        /// Name of the Delphi platform, e.g. VCL
        /// </summary>
		public virtual string DelphiPlatform { get { return GetAttributeValue<string>("delphiplatform"); }  }

		/// <summary>
		/// Version string as delivered in the "delphiversion" attribute.
		/// </summary>
		public virtual string DelphiVersion { get { return GetAttributeValue<string>("delphiversion"); }  }

				
        /// <summary>
        /// Type of win control 
        /// </summary>
		public virtual string FullType { get { return GetAttributeValue<string>("fulltype"); }  }

		/// <summary>
		/// Names of the window control's types as delivered in the "fulltypelineage" attribute.
		/// </summary>
		public virtual string[] FullTypeLineage { get { return GetAttributeValue<string[]>("fulltypelineage"); }  }

		/// <summary>
		/// Language as delivered in the "language" attribute.
		/// </summary>
		public virtual string Language { get { return GetAttributeValue<string>("language"); }  }

		
        /// <summary>
        /// Assigned name 
        /// </summary>
		public virtual string Name { get { return GetAttributeValue<string>("name"); }  }

		
        /// <summary>
        /// Type of the framework
        /// </summary>
		public virtual string Technology { get { return GetAttributeValue<string>("technology"); }  }

        /// <summary>
        /// Type of win control without dll 
        /// </summary>
		public virtual string Type { get { return GetAttributeValue<string>("type"); }  }
		
        /// <summary>
        /// Only root Delphi elements report "delphiwindow", so this adapter applies to them and not
        /// to ordinary Delphi elements.
        /// </summary>
        protected override string[] RequiredCapabilities { get { return new[] { "delphiwindow" }; } }

		/// <summary>
		/// Lets a path string be assigned directly to a DelphiWindow variable; the element is
		/// resolved from the path at conversion time.
		/// </summary>
		public static implicit operator DelphiWindow(string path) {
			return FromPath(path);
		}

		/// <summary>
		/// Resolves the path through Element.FromPath and wraps the result.
		/// </summary>
		public static DelphiWindow FromPath(string path) {
			return new DelphiWindow(Element.FromPath(path));
		}
		
		public static implicit operator DelphiWindow(Element element) {
			return FromElement(element);
		}

		/// <summary>
		/// Wraps the element without checking its capabilities here.
		/// </summary>
		public static DelphiWindow FromElement(Element element) {
			return new DelphiWindow(element);
		}
	}
}
