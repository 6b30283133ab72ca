using System;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Xsl;
using OfficeOpenXml;


    namespace FensaVio
    {
        /// <summary>
        /// The class AutomationHelperFunctions provides methodes for tools automation.
        /// </summary>
        public class AutomationHelperFunctions
        {
            #region Convert
            /// <summary>
            ///ConvertStringToInt64 check whether the string is empty. If yes, "0" is returned.
            ///If not, the string is converted and the value is returned.
            /// </summary>
            public static Int64 ConvertStringToInt64(string stringToConvert)
            {
                Int64 returnValue = 0;

                // "{empty value}" is a test-data placeholder and is treated like an empty cell,
                // which gives 0.
                if (!String.IsNullOrEmpty(stringToConvert) && stringToConvert != "{empty value}")
                {
                    try
                    {
                        // Uses the current culture. Format or overflow errors give 0, so invalid
                        // input cannot be told apart from a real zero.
                        returnValue = Convert.ToInt64(stringToConvert);
                    }
                    catch (Exception)
                    {
                        returnValue = 0;
                    }
                }

                return returnValue;
            }

            public static double ConvertStringToDouble(string stringToConvert)
            {
                double returnValue = 0;

                if (!String.IsNullOrEmpty(stringToConvert) && stringToConvert != "{empty value}")
                {
                    try
                    {
                        // Commas become dots so that "3,5" parses as 3.5 under the invariant
                        // culture. With thousands separators, "1.234,5" becomes "1.234.5", fails,
                        // and leaves 0. TryParse itself does not throw.
                        Double.TryParse(stringToConvert.Replace(',', '.'), System.Globalization.NumberStyles.Any, 
                            System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out returnValue);
                    }
                    catch (Exception)
                    {
                        returnValue = 0;
                    }
                }

                return returnValue;
            }

            public static bool ConvertStringToBool(string stringToConvert)
            {
                bool returnValue = false;

                if (!String.IsNullOrEmpty(stringToConvert) && stringToConvert != "{empty value}")
                {
                    try
                    {
                        // Only "true" or "false" are accepted, in any case and with surrounding
                        // spaces; "1" or "yes" throws and falls back to false.
                        returnValue = Convert.ToBoolean(stringToConvert);
                    }
                    catch (Exception)
                    {
                        returnValue = false;
                    }
                }

                return returnValue;
            }

            /// <summary>
            /// Checks if Hostname ist available
            /// </summary>
            /// <returns>Name of the Testhost</returns>
            public static string GetHostname()
            {
                String hostName = string.Empty;

                try
                {
                    //Get the Hostname
                    hostName = Dns.GetHostName();
                }
                catch (Exception)
                {
                    // A failed DNS lookup returns an empty host name instead of throwing.
                    hostName = string.Empty;
                }

                return hostName;
            }

            /// <summary>
            /// Checks if Hostname is set to "CurrentHost". If yes, it gets the Name of the TestHost
            /// Else it sets the Hostname as given
            /// </summary>
            /// <param name="hostName">Name of TestHostName.
            /// "CurrentHost" - the name of the current testhost is used,
            /// else the string is assigned as testhostname </param>
            /// <returns>Name of the Testhost</returns>
            public static string CheckHostName(string hostName)
            {
                // Both placeholder names resolve to the local machine name; any other value is
                // returned unchanged.
                if (hostName == "CurrentHost" || hostName == "YourTestDevice")
                {
                    hostName = GetHostname();
                }

                return hostName;
            }

            /// <summary>
            /// Methode returns empty string, if string to check is "{empty value}" or "undef"
            /// </summary>
            public static string CheckEmptyValue(string value)
            {
                // Null is passed through unchanged; only the two placeholders become empty.
                if (value=="{empty value}" || value=="undef")
                {
                    return String.Empty;
                }
                else
                {
                    return value;
                }
           
            }
            #endregion

            #region XML
            /// <summary>
            /// Ladet eine antsprechende Konfigurationsdatei
            /// </summary>
            /// <typeparam name="T">XML-Datenstruktur</typeparam>
            /// <param name="folder">Verzeichnis: meistens "./envdata/"</param>
            /// <param name="fileName">Name des geforderten XML-Dokumetes</param>
            /// <returns>Geforderte Datenstruktur</returns>
            public static T XmlLoadFromFile<T>(String folder, String fileName) where T : class
            {
                string stringPath = String.Empty;

                stringPath = Path.Combine(folder, Path.GetFileName(fileName));

                if (File.Exists(stringPath))
                {
                    try
                    {
                        using (Stream stream = File.OpenRead(stringPath))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(T));
                            return (T)serializer.Deserialize(stream);
                        }
                    }
                    catch (Exception)
                    {
                        // An unreadable or non-deserializable file returns null just like a
                        // missing one, so callers must check for null.
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// Saves the Data to the given path
            /// </summary>
            /// <param name="folder"></param>
            /// <param name="fileName"></param>
            /// <param name="objectToSave"></param>
            /// <exception cref="Exception"></exception>
            public static void XmlSaveToFile(String folder, String fileName, Object objectToSave)
            {
                // The path is plain concatenation, so folder must end with a separator: "out\" +
                // "a.xml" gives "out\a.xml".
                string filename = folder + fileName;

                try
                {
                    if (!Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }
                    // StreamWriter overwrites an existing file.
                    using (StreamWriter writer = new StreamWriter(filename))
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(objectToSave.GetType());
                        xmlSerializer.Serialize(writer, objectToSave);
                        writer.Flush();
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is kept; the original type and stack trace are lost.
                    throw new Exception(ex.Message);
                }
            }

            /// <summary>
            /// Ladet ein XML-Objekt und speichert es gebenfalls mit Stylesheet
            /// </summary>
            /// <param name="folder">Verzeichnis</param>
            /// <param name="fileName">Name des zu speichernden XML-Dokumentes</param>
            /// <param name="objectToSave">Datenstruktur des zu speichernden Dokumentes</param>
            public static void XmlSaveToFileEx(String folder, String fileName, Object objectToSave, string styleSheet)
            {
                string buffer;
                XmlDocument doc = new XmlDocument();  // XmlDocumentataser auf das zu ladende Library-Dokument legen
                MemoryStream ms = new MemoryStream();
                // Plain concatenation again, so folder needs a trailing separator.
                string filename = folder + fileName;
                try
                {
                    //
                    // Anlegen des Verzeichnis, sollte falls es nicht vorhanden ist. Es muss sonst in der aufrufenden Methode
                    // geprï¿½ft werden..
                    //
                    if (!Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }

                    //
                    // XML-Datei erzeugen
                    //
                    XmlSerializer xmlSerializer = new XmlSerializer(objectToSave.GetType());
                    xmlSerializer.Serialize(ms, objectToSave);
                    //
                    // Dokument nachträglich verändern
                    //
                    ms.Seek(0, SeekOrigin.Begin);
                    doc.Load(ms);


                    // An empty string means no stylesheet instruction is added.
                    if (styleSheet != string.Empty)
                    {
                        // XSL-Stylesheet erzeugen und einhängen
                        XmlProcessingInstruction pi;
                        buffer = String.Format("type='text/xsl' href='{0}'", styleSheet);
                        pi = doc.CreateProcessingInstruction("xml-stylesheet", buffer);
                        // FirstChild is the XML declaration written by the serializer, so the
                        // stylesheet instruction follows it.
                        doc.InsertAfter(pi, doc.FirstChild);
                    }
                    
                    //
                    // neu Schreiben der XML-Datei
                    //
                    XmlTextWriter writer = new XmlTextWriter(filename, System.Text.Encoding.ASCII);
                    writer.Formatting = Formatting.Indented;
                    doc.WriteTo(writer);
                    writer.Flush();
                    writer.Close();
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }

            /// <summary>
            /// Saves an Excel Document to the given Path
            /// </summary>
            /// <param name="folder">folder to save the document</param>
            /// <param name="fileName">Filename of the document</param>
            /// <param name="packageToSave">excel document</param>
            public static void ExcelSaveToFile(String folder, String fileName, ExcelPackage packageToSave)
            {
                // Plain concatenation; folder needs a trailing separator.
                string filename = folder + fileName;

                if (filename != String.Empty)
                {
                    FileInfo fi = new FileInfo(filename);

                    try
                    {
                        //Anlegen des Verzeichnis, sollte falls es nicht vorhanden ist. Es muss sonst in der aufrufenden Methode
                        //geprï¿½ft werden..
                        if (!Directory.Exists(folder))
                        {
                            Directory.CreateDirectory(folder);
                        }

                        // A null package writes nothing, but the folder has still been created.
                        if (packageToSave != null)
                        {
                            packageToSave.SaveAs(fi);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                }
            }
            #endregion
        }
    }
