namespace Ranorex {
	using System;

	/// <summary>
	/// The <see cref="Ranorex.Host"/> class describes the host
	/// operating system.
	/// </summary>
	public partial class Host {
		/// <summary>
		/// Constructs a new <see cref="Ranorex.Host"/> instance.
		/// </summary>
		protected Host() {}

		/// <summary>
		/// Constructs a new <see cref="Ranorex.Host"/> instance from an
		/// existing <see cref="Ranorex.Core.Element"/>.
		/// </summary>
		/// <param name="element">
		/// An instance of <see cref="Ranorex.Core.Element"/>.
		/// </param>
		public Host(Ranorex.Core.Element element) : base(element) {}

		/// <summary>
		/// Gets the value of the "machinename" attribute.
		/// </summary>
		/// <value>
		/// The value of the "machinename" attribute.
		/// </value>
		public virtual string MachineName {
			get { return this.GetAttributeValue<string>("machinename"); }
		}

		/// <summary>
		/// Gets the value of the "osedition" attribute.
		/// </summary>
		/// <value>
		/// The value of the "osedition" attribute.
		/// </value>
		public virtual string OSEdition {
			get { return this.GetAttributeValue<string>("osedition"); }
		}

		/// <summary>
		/// Gets the value of the "osversion" attribute.
		/// </summary>
		/// <value>
		/// The value of the "osversion" attribute.
		/// </value>
		public virtual string OSVersion {
			get { return this.GetAttributeValue<string>("osversion"); }
		}

		/// <summary>
		/// Gets the value of the "processarchitecture" attribute.
		/// </summary>
		/// <value>
		/// The value of the "processarchitecture" attribute.
		/// </value>
		public virtual string ProcessArchitecture {
			get { return this.GetAttributeValue<string>("processarchitecture"); }
		}

		/// <summary>
		/// Gets the value of the "ranorexversion" attribute.
		/// </summary>
		/// <value>
		/// The value of the "ranorexversion" attribute.
		/// </value>
		public virtual string RanorexVersion {
			get { return this.GetAttributeValue<string>("ranorexversion"); }
		}

		/// <summary>
		/// Gets the value of the "remotesession" attribute.
		/// </summary>
		/// <value>
		/// The value of the "remotesession" attribute.
		/// </value>
		public virtual bool RemoteSession {
			get { return this.GetAttributeValue<bool>("remotesession"); }
		}

		/// <summary>
		/// Gets the value of the "runtimeversion" attribute.
		/// </summary>
		/// <value>
		/// The value of the "runtimeversion" attribute.
		/// </value>
		public virtual string RuntimeVersion {
			get { return this.GetAttributeValue<string>("runtimeversion"); }
		}

		/// <summary>
		/// Gets the value of the "username" attribute.
		/// </summary>
		/// <value>
		/// The value of the "username" attribute.
		/// </value>
		public virtual string UserName {
			get { return this.GetAttributeValue<string>("username"); }
		}

		/// <summary>
		/// Gets the value of the "virtualmachinemanufacturer" attribute.
		/// </summary>
		/// <value>
		/// The value of the "virtualmachinemanufacturer" attribute.
		/// </value>
		public virtual string VirtualMachineManufacturer {
			get { return this.GetAttributeValue<string>("virtualmachinemanufacturer"); }
		}

		#region Additional members

		/// <summary>
		/// See <see cref="Ranorex.Adapter.RequiredCapabilities"/>
		/// </summary>
		protected override string[] RequiredCapabilities {
			get { return new string[] { "host" }; }
		}

		/// <summary>
		/// Performs an implicit conversion from a <see cref="System.String"/> containing a
		/// <see cref="Ranorex.Host"/> path to a <see cref="Ranorex.Host"/> instance.
		/// </summary>
		/// <param name="path">
		/// A <see cref="Ranorex.Host"/> path.
		/// </param>
		/// <returns>
		/// An instance of <see cref="Ranorex.Host"/> defined by the specified
		/// <paramref name="path"/>.
		/// </returns>
		public static implicit operator Host(string path) {
			return FromPath(path);
		}

		/// <summary>
		/// Creates an instance of <see cref="Ranorex.Host"/> from a <see cref="System.String"/>
		/// containing a <see cref="Ranorex.Host"/> path.
		/// </summary>
		/// <param name="path">
		/// A <see cref="Ranorex.Host"/> path.
		/// </param>
		/// <returns>
		/// An instance of <see cref="Ranorex.Host"/> defined by the specified
		/// <paramref name="path"/>.
		/// </returns>
		public static Host FromPath(string path) {
			return new Host(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Creates an instance of <see cref="Ranorex.Host"/> from an existing
		/// <see cref="Ranorex.Core.Element"/> instance as specified by
		/// <paramref name="element"/>.
		/// </summary>
		/// <param name="element">
		/// An existing instance of <see cref="Ranorex.Core.Element"/>.
		/// </param>
		/// <returns>
		/// An instance of <see cref="Ranorex.Host"/> defined by the specified
		/// <paramref name="element"/>.
		/// </returns>
		public static implicit operator Host(Ranorex.Core.Element element) {
			return FromElement(element);
		}

		/// <summary>
		/// Creates an instance of <see cref="Ranorex.Host"/> from an existing
		/// <see cref="Ranorex.Core.Element"/> instance as specified by
		/// <paramref name="element"/>.
		/// </summary>
		/// <param name="element">
		/// An existing instance of <see cref="Ranorex.Core.Element"/>.
		/// </param>
		/// <returns>
		/// An instance of <see cref="Ranorex.Host"/> defined by the specified
		/// <paramref name="element"/>.
		/// </returns>
		public static Host FromElement(Ranorex.Core.Element element) {
			return new Host(element);
		}

		#endregion
	}
}
