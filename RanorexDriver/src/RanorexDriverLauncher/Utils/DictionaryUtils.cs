/*
 * Manages the launcher's config file in a folder under the common application data directory. The
 * folder is created on demand, a default file with Address and Port lines is written when none
 * exists, and ReadConfigFile parses those lines into a DriverConfig.
 */
using System;
using System.IO;

namespace RanorexDriverLauncher.Utils
{
    static class DictionaryUtils
    {
        #region Member variables
        private static readonly string RanorexDriverFolder = "Ranorex Driver";
        private static readonly string configFile = "config.toml";
        #endregion

        public static string ConfigPathAvailable()
        {
            String path = Path.Combine(Environment.GetFolderPath(
                      Environment.SpecialFolder.CommonApplicationData), RanorexDriverFolder);
            if (!Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
            else
            {
                return path;
            }
        }

        public static bool IsConfigFileCreated()
        {
            // Writes the default file when it is missing, so the method always returns true.
            if (!File.Exists(Path.Combine(ConfigPathAvailable(), configFile)))
            {
                CreateConfigFile();
            }
            return true;
        }

        public static void CreateConfigFile()
        {
            //Create or overwrite the file.
            StreamWriter writer = new StreamWriter(
                new FileStream(Path.Combine(ConfigPathAvailable(), configFile), FileMode.Create));
            // Keys are written as 'Key = value'; ReadConfigFile recognises only that exact spacing
            // before the equals sign.
            string line = "Address = 127.0.0.1";
            writer.WriteLine(line);
            line = "Port = 7993";
            writer.WriteLine(line);
            writer.Close();
        }

         public static DriverConfig ReadConfigFile()
        {
            StreamReader reader = new StreamReader(
                  new FileStream(Path.Combine(ConfigPathAvailable(), configFile), FileMode.Open));
            DriverConfig driverConfig = new DriverConfig();
            //Read till the end of the file.
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                String[] values = line.Split('=');
                // Splitting 'Port = 7993' on '=' gives 'Port ' and ' 7993', so the key keeps its
                // trailing space and Convert.ToInt32 accepts the padded number; other lines are
                // ignored.
                if (values[0] == "Address ")
                {
                    driverConfig.LocalAddress = values[1].Trim();
                }
                if (values[0] == "Port ")
                {
                    driverConfig.LocalPort = Convert.ToInt32(values[1]);
                }
            }
            reader.Close();
            return driverConfig;
        }
    }
}
