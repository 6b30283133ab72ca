/*
 * Hands out one shared FileSystem, Application, Services, SQLServerHelper and RegistryHelper
 * instance through static properties, each created on first access and reused afterwards. Because
 * the instances are shared, a setting changed on one of them, such as ActivateRanorexOutput on
 * FileSystem or Application, applies to every later caller. The Application here is this
 * namespace's process helper, not the Windows Forms class.
 */
#region usings
using System.Data.SqlClient;
#endregion

namespace FensaVio
{
    /// <summary>
    /// Base class for handling automation tasks
    /// </summary>
    public class AutomationCommon
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AutomationCommon"/> class
        /// </summary>
        public AutomationCommon()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Backing fields start out null and are filled by the matching property getter; the null
        /// check there takes no lock.
        /// </summary>
        private static FileSystem fileSystem;
        private static Application application;
        private static Services services;
        private static SQLServerHelper sqlServerHelper;
        private static RegistryHelper registryHelper;
        public static FileSystem FileSystem
        {
            get
            {
                if (fileSystem == null)
                {
                    fileSystem = new FileSystem();
                }

                return fileSystem;
            }
        }

        public static Application Application
        {
            get
            {
                if (application == null)
                {
                    application = new Application();
                }

                return application;
            }
        }

        public static Services Services
        {
            get
            {
                if (services == null)
                {
                    services = new Services();
                }

                return services;
            }
        }

        public static SQLServerHelper SqlServerHelper
        {
            get
            {
                if (sqlServerHelper == null)
                {
                    sqlServerHelper = new SQLServerHelper();
                }

                return sqlServerHelper;
            }
        }

        public static RegistryHelper RegistryHelper
        {
            get
            {
                if (registryHelper == null)
                {
                    registryHelper = new RegistryHelper();
                }

                return registryHelper;
            }
        }

        #endregion
    }
}
