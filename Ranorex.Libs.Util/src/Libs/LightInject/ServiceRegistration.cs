namespace Ranorex.Libs.LightInject
{
    internal class ServiceRegistration : Registration
    {
        /// <summary>
        /// Empty for the default service of a type.
        /// </summary>
        public string ServiceName { get; set; } = string.Empty;

        public ILifetime Lifetime { get; set; }

        /// <summary>
        /// A registered instance; null when instances are constructed.
        /// </summary>
        public object Value { get; set; }
    }
}
