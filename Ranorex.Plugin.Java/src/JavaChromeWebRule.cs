namespace Ranorex.Plugin
{
    /// <summary>
    /// This glue rule adds the Java applets embedded in web pages of the chromeweb flavor.
    /// </summary>
    public class JavaChromeWebRule : JavaWebRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JavaChromeWebRule"/> class.
        /// </summary>
        public JavaChromeWebRule()
            : base("java_chromeweb_applets", "chromeweb")
        {
        }
    }
}
