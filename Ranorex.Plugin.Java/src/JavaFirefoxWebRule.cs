namespace Ranorex.Plugin
{
    /// <summary>
    /// This glue rule adds the Java applets embedded in web pages of the firefoxweb flavor.
    /// </summary>
    public class JavaFirefoxWebRule : JavaWebRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JavaFirefoxWebRule"/> class.
        /// </summary>
        public JavaFirefoxWebRule()
            : base("java_firefoxweb_applets", "firefoxweb")
        {
        }
    }
}
