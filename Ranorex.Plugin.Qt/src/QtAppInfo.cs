/*
 * Holds the four ';'-separated fields of a Qt application's info string in the order app name, app
 * version, library version and Qt version. It serves them as the attributes appname, appversion,
 * ranorexlibversion and qtversion.
 */
namespace Ranorex.Plugin
{
    /// <summary>
    /// Custom data for Qt application represented as caption-text.      
    /// </summary>
    internal class QtAppInfo
    {
        public readonly string AppName;
        public readonly string AppVersion;
        public readonly string LibVersion;
        public readonly string QtVersion;

        public QtAppInfo(string appInfo)
        {
            // Fewer than four fields make the indexing throw; extra fields are ignored.
            var fields = appInfo.Split(';');
            AppName = fields[0];
            AppVersion = fields[1];
            LibVersion = fields[2];
            QtVersion = fields[3];
        }

        public object GetAttributeValue(Core.Element element, string name)
        {
            if (name == "appname")
                return AppName;
            if (name == "appversion")
                return AppVersion;
            if (name == "ranorexlibversion")
                return LibVersion;
            if (name == "qtversion")
                return QtVersion;                
            return null;
        }
    }
}
