namespace Ranorex
{
    /// <summary>
    /// Adapter class for the display scope of SapWindow.
    /// </summary>
    public class SapWindow : Adapter
    {
        /// <summary>
        /// Creates an empty adapter.
        /// </summary>
        protected SapWindow()
        {
        }

        /// <summary>
        /// Creates an adapter for the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        public SapWindow(Ranorex.Core.Element element) : base(element)
        {
        }

        /// <summary>
        /// Gets the application server.
        /// </summary>
        public virtual string ApplicationServer { get { return base.GetAttributeValue<string>("applicationserver"); } }

        /// <summary>
        /// Gets whether the session is busy.
        /// </summary>
        public virtual bool Busy { get { return base.GetAttributeValue<bool>("busy"); } }

        /// <summary>
        /// Gets the code page.
        /// </summary>
        public virtual string CodePage { get { return base.GetAttributeValue<string>("codepage"); } }

        /// <summary>
        /// Gets the connection description.
        /// </summary>
        public virtual string ConnectionDescription { get { return base.GetAttributeValue<string>("connectiondescription"); } }

        /// <summary>
        /// Gets the connection string.
        /// </summary>
        public virtual string ConnectionString { get { return base.GetAttributeValue<string>("connectionstring"); } }

        /// <summary>
        /// Gets the language.
        /// </summary>
        public virtual string Language { get { return base.GetAttributeValue<string>("language"); } }

        /// <summary>
        /// Gets the program.
        /// </summary>
        public virtual string Program { get { return base.GetAttributeValue<string>("program"); } }

        /// <summary>
        /// Gets the system name.
        /// </summary>
        public virtual string SystemName { get { return base.GetAttributeValue<string>("systemname"); } }

        /// <summary>
        /// Gets whether the test tool mode is active.
        /// </summary>
        public virtual bool TestToolMode { get { return base.GetAttributeValue<bool>("testtoolmode"); } }

        /// <summary>
        /// Gets the transaction.
        /// </summary>
        public virtual string Transaction { get { return base.GetAttributeValue<string>("transaction"); } }

        /// <summary>
        /// Gets the user name.
        /// </summary>
        public virtual string UserName { get { return base.GetAttributeValue<string>("username"); } }

        /// <summary>
        /// Gets the version.
        /// </summary>
        public virtual string Version { get { return base.GetAttributeValue<string>("version"); } }

        /// <summary>
        /// The required capabilities.
        /// </summary>
        protected override string[] RequiredCapabilities { get { return new string[] { "sapwindow" }; } }

        /// <summary>
        /// Converts a path to an adapter.
        /// </summary>
        public static implicit operator SapWindow(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an adapter from a path.
        /// </summary>
        public static SapWindow FromPath(string path)
        {
            return new SapWindow(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an element to an adapter.
        /// </summary>
        public static implicit operator SapWindow(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an adapter from an element.
        /// </summary>
        public static SapWindow FromElement(Ranorex.Core.Element element)
        {
            return new SapWindow(element);
        }
    }
}
