using System;

namespace Ranorex.Core.Path
{
    /// <summary>
    /// Manager class for storing and retrieving path build options
    /// used within the PathObjectBuilder for deriving an ObjectID
    /// from an element.
    /// </summary>
    public static class PathBuildOptionsManager
    {
        /// <summary>
        /// Gets or sets the path build options in the current configuration or temporarily.
        /// </summary>
        /// <value>The path build options from the configuration or temporarily set.</value>
        public static PathBuildOptions BuildOptionsFromConfig
        {
            get
            {
                return PathBuildOptions.CreateFromConfig(Configuration.Current);
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                value.SetToConfig(Configuration.Current);
            }
        }

        /// <summary>
        /// Gets or sets the path build options stored within the global defaults in the <see cref="Ranorex.Core.Configuration.GlobalDefaults" />.
        /// </summary>
        /// <value>The path build options from the global defaults configuration.
        /// These are persistent.</value>
        public static PathBuildOptions BuildOptionsFromDefaults
        {
            get
            {
                return PathBuildOptions.CreateFromDefaults();
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                value.SetToConfig(Configuration.GlobalDefaults);
            }
        }
    }
}
