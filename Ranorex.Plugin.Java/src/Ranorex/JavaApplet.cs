namespace Ranorex
{
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing.Design;
	using System.Drawing.Imaging;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Xml.XPath;
	
	/// <summary>
	/// Provides access to properties, methods and events of a Java applet.
	/// </summary>
	public class JavaApplet : Ranorex.Adapter
	{
		/// <summary>
		/// Creates a new JavaApplet instance, but does not set a valid AdapterHost.
		/// </summary>
		protected JavaApplet()
		{
		}
		
		/// <summary>
		/// Creates a new JavaApplet instance and sets the AdapterHost of this instance to the specified value. 
		/// </summary>
		/// <param name="element">An AdapterHost through which all calls to the represented target resource are made.</param>
		public JavaApplet(Ranorex.Core.Element element) : base(element)
		{
		}
		
		/// <summary>
		/// Holds all required capabilities that an host must have to ensure the proper functionality of this adapter. The value is <c>javaapplet</c>.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get
			{
				// The capability string must match what the host element reports, or this adapter
				// cannot wrap it.
				return new string[] {
						"javaapplet"};
			}
		}
		// -------------------------------------
		// Operators
		// -------------------------------------
		
		/// <summary>Enables implicit conversion from a string to a JavaApplet.</summary>
		/// <param name="path">Path of the adapter.</param>
		/// <returns>The resulting JavaApplet object.</returns>
		public static implicit operator JavaApplet(string path)
		{
			// Path resolution happens here, so a bad path fails at conversion time rather than at
			// first use.
			return new JavaApplet(Ranorex.Core.Element.FromPath(path));
		}
		
		/// <summary>
		/// Enables conversion from a string to a JavaApplet.
		/// </summary>
		/// <param name="path">Path of the adapter.</param>
		/// <returns>The resulting JavaApplet object.</returns>
		public static JavaApplet FromPath(string path)
		{
			// Same resolution as the implicit string operator; kept for languages without implicit
			// conversions.
			return new JavaApplet(Ranorex.Core.Element.FromPath(path));
		}
		
		/// <summary>Enables implicit conversion from an Element to a JavaApplet.</summary>
		/// <param name="element">Element representing the adapter.</param>
		/// <returns>The resulting JavaApplet object.</returns>
		public static implicit operator JavaApplet(Ranorex.Core.Element element)
		{
			// Wraps the element without checking capabilities here; any mismatch surfaces through
			// the base adapter.
			return new JavaApplet(element);
		}
		
		/// <summary>
		/// Enables conversion from an Element to a JavaApplet.
		/// </summary>
		/// <param name="element">Element representing the adapter.</param>
		/// <returns>The resulting JavaApplet object.</returns>
		public static JavaApplet FromElement(Ranorex.Core.Element element)
		{
			return new JavaApplet(element);
		}
		// -------------------------------------
	}
}
