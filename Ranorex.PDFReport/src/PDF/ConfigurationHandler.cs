/*
 * Loads the embedded XML style resource and turns its nodes into report settings: margins, fonts,
 * background colors, image size, quality and supersize, logo, and visibility flags. All of these
 * are kept in internal fields for other report code to read. The constructor runs one setter per
 * setting. Each setter selects a node by XPath, returns without change when the node is absent,
 * and throws an Exception with a descriptive message when a value cannot be used. The installed
 * font list must be built before any font setter, because every font name is checked against it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Media;
using MigraDoc.DocumentObjectModel;
using System.IO;
using System.Drawing.Text;
using Ranorex.PDFReport.Resources;
using Ranorex.Core.Testing;

namespace Ranorex.PDFReport.PDF
{
    //Parses the style file
    class ConfigurationHandler
    {
        /// <summary>
        /// Parsed style document; every setter queries it, so it must be loaded before they run.
        /// </summary>
        private XmlDocument doc;
        //Margin
        internal float leftMargin;
        internal float rightMargin;
        internal float indent;

        //Fonts
        internal Font modFont;
        internal Font tcFont;
        internal Font folderFont;
        internal Font mgFont;
        internal Font modItemFont;
        internal Font parameterFont;
        internal Font iterationFont;
        internal Font globalparameterFont;

        internal Font titlePageTitleFont;
        internal Font titlePageInformationFont;

        internal Font tOCModuleFont;
        internal Font tOCTestCaseFont;
        
        /// <summary>
        /// Not read from the style; the constructor clones it from defaultFont.
        /// </summary>
        internal Font setupTeardownFont;

        /// <summary>
        /// Always set, to the first installed font of Segoe UI, open sans, helvetica and arial.
        /// </summary>
        internal Font defaultFont;

        //Colors
        internal MigraDoc.DocumentObjectModel.Color moduleItemBackgroundColor;
        /// <summary>
        /// Each background color keeps the default Color value when its colors node is absent.
        /// </summary>
        internal MigraDoc.DocumentObjectModel.Color modBackgroundColor;
        internal MigraDoc.DocumentObjectModel.Color tcFBackgroundColor;
        internal MigraDoc.DocumentObjectModel.Color folderBackgroundColor;
        internal MigraDoc.DocumentObjectModel.Color mgBackgroundColor;
        internal MigraDoc.DocumentObjectModel.Color globalparameterBackgroundColor;
        internal MigraDoc.DocumentObjectModel.Color iterationBackgroundColor;

        //TOC
        internal bool showTOC;

        //Logo
        internal System.Drawing.Image logo;

        //Image
        internal int imageSizeInPercent;
        /// <summary>
        /// Quality on a 0 to 100 scale, checked by both SetImageQuality overloads.
        /// </summary>
        internal long imageQuality;
        internal bool imageSupersize;

        //Header
        internal float headerTopMargin;
        internal float headerBottomMargin;

        //Global
        internal float globalTopMargin;
        internal float globalBottomMargin;

        //Visibility
        internal bool showTestData;
        internal bool showDescription;

        /// <summary>
        /// Family names of the installed fonts, filled by InitFontCollection and compared without
        /// regard to letter case.
        /// </summary>
        private List<string> availableFonts;
        internal bool showPictures;

        /// <summary>
        /// The setters run in this order. The font setters need availableFonts from
        /// InitFontCollection, and setupTeardownFont needs defaultFont from SetDefaultFont, so
        /// those calls must stay after their sources. An exception from any setter aborts
        /// construction.
        /// </summary>
        internal ConfigurationHandler()
        {
            this.doc = new XmlDocument();
            this.doc.LoadXml(Resource.style);
            InitFontCollection();
            this.SetTOC();
            this.SetMargins();
            this.SetModuleFont();
            this.SetTestCaseFont();
            this.SetFolderFont();
            this.SetMGFont();
            this.SetIterationFont();
            this.SetGlobalparameterFont();
            this.SetModuleItemFont();
            this.SetParameterFont();
            this.SetTitlePageTitleFont();
            this.SetTitlePageInformationFont();
            this.SetTOCModuleFont();
            this.SetTOCTestCaseFont();
            this.SetModuleItemColors();
            this.SetDefaultFont();
            this.SetModuleBackground();
            this.SetModuleGroupBackground();
            this.SetGlobalparameterBackground();
            this.SetTestCaseBackground();
            this.SetFolderBackground();
            this.SetIterationBackround();
            this.SetLogo();
            this.SetImageSizeInPercent();
            this.SetImageQuality();
            this.SetImageSupersize();
            this.SetHeaderBottomTopMargins();
            this.SetGlobalBottomTopMargins();
            this.ShowTestData();
            this.SetShowDescription();
            setupTeardownFont = defaultFont.Clone();
            SetShowPictures();
        }

        /// <summary>
        /// Values from ReportSettings replace the XML image size and quality after the base
        /// constructor has read them. They pass the same 0 to 100 checks.
        /// </summary>
        internal ConfigurationHandler(ReportSettings reportSettings)
            : this()
        {
            this.SetImageSizeInPercent(reportSettings.ImageSizeInPercentage);
            this.SetImageQuality(reportSettings.ImageQuality);
        }

        /// <summary>
        /// Picks Segoe UI when installed, otherwise falls back in a fixed order, and throws if none
        /// of the four is installed. The size is fixed at 9 points rather than taken from the
        /// style.
        /// </summary>
        private void SetDefaultFont()
        {
            string defaultFont = "Segoe UI";
            if (this.CheckFontAvailable(defaultFont) == false)
            {
                if (this.CheckFontAvailable("open sans") == true)
                    defaultFont = "open sans";

                else if (this.CheckFontAvailable("helvetica") == true)
                    defaultFont = "helvetica";

                else if (this.CheckFontAvailable("arial") == true)
                    defaultFont = "arial";

                else
                    throw new Exception("No valid font found");
            }

            this.defaultFont = new Font(defaultFont, 9);
        }

        /// <summary>
        /// Collects the family names of the fonts installed on this machine through System.Drawing.
        /// </summary>
        private void InitFontCollection()
        {
            System.Drawing.Text.InstalledFontCollection installedFontCollection = new InstalledFontCollection();

            // Get the array of FontFamily objects.
            System.Drawing.FontFamily[] fontFamilies = installedFontCollection.Families;

            this.availableFonts = new List<string>();
            // The loop below creates a list of the names of all the fonts on the system. 
            foreach (System.Drawing.FontFamily font in fontFamilies)
            {
                this.availableFonts.Add(font.Name);
            }
        }

        /// <summary>
        /// Reads showdescription from the first global node. bool.TryParse accepts true or false in
        /// any letter case, and anything else throws. Without a global node the flag stays false.
        /// </summary>
        private void SetShowDescription()
        {
            var node = this.doc.SelectSingleNode(".//global");
            if (node != null && !bool.TryParse(node.Attributes["showdescription"].Value, out showDescription))
            {
                throw new Exception(string.Format("Specified value for \"{0}\" is not valid", "showdescription"));
            }
        }

        /// <summary>
        /// Same rule as SetShowDescription, applied to showtestdata.
        /// </summary>
        private void ShowTestData()
        {
            
            var node = this.doc.SelectSingleNode(".//global");
            if (node != null && !bool.TryParse(node.Attributes["showtestdata"].Value, out showTestData))
            {
                throw new Exception(string.Format("Specified value for \"{0}\" is not valid", "showtestdata"));
            }
        }

        /// <summary>
        /// Same rule again, applied to showpictures.
        /// </summary>
        private void SetShowPictures()
        {         
            var node = this.doc.SelectSingleNode(".//global");
            if (node != null && !bool.TryParse(node.Attributes["showpictures"].Value, out showPictures))
            {
                throw new Exception(String.Format("Specified value for \"{0}\" is not valid", "showpictures"));
            }
        }

        /// <summary>
        /// Both margins are parsed with the invariant culture, so "1.5" gives 1.5 while "1,5"
        /// fails. Any failure is replaced by one exception naming the node and its parent.
        /// </summary>
        private void SetGlobalBottomTopMargins()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//global");
            if (node == null)
                return;

            try
            {
                this.globalTopMargin = float.Parse(node.Attributes["topmargin"].Value, System.Globalization.CultureInfo.InvariantCulture);
                this.globalBottomMargin = float.Parse(node.Attributes["bottommargin"].Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new Exception("No valid margin defined: " + (node.ParentNode.Name + " " + node.Name));
            }
        }

        /// <summary>
        /// Reads top and bottom from the titlepage margin node, with the same parsing and error
        /// rule as the global margins.
        /// </summary>
        private void SetHeaderBottomTopMargins()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//titlepage/margin");
            if (node == null)
                return;

            try
            {
                this.headerTopMargin = float.Parse(node.Attributes["top"].Value, System.Globalization.CultureInfo.InvariantCulture);
                this.headerBottomMargin = float.Parse(node.Attributes["bottom"].Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new Exception("No valid margin defined: " + (node.ParentNode.Name + " " + node.Name));
            }
        }

        /// <summary>
        /// Reads size from the images node. The range check sits inside the try, so an out-of-range
        /// value such as 150 is rewrapped as "No valid image size defined : Image size must be
        /// between 0 - 100%". Non-integer text such as "12.5" fails in Convert and is wrapped the
        /// same way.
        /// </summary>
        private void SetImageSizeInPercent()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//moduleitems/images");
            if (node == null)
                return;

            try
            {
                this.imageSizeInPercent = Convert.ToInt32(node.Attributes["size"].Value, System.Globalization.CultureInfo.InvariantCulture);
                if (imageSizeInPercent<0 || imageSizeInPercent>100)
                {
                    throw new Exception("Image size must be between 0 - 100%");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("No valid image size defined : "
                                    + ex.Message);
            }
        }

        /// <summary>
        /// Overload used with ReportSettings; it applies the same 0 to 100 rule and wrapping as the
        /// XML version.
        /// </summary>
        private void SetImageSizeInPercent(int sizeInPercentage)
        {
            try
            {
                this.imageSizeInPercent = Convert.ToInt32(sizeInPercentage);
                if (imageSizeInPercent < 0 || imageSizeInPercent > 100)
                {
                    throw new Exception("Image size must be between 0 - 100%");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("No valid image size defined : "
                                    + ex.Message);
            }
        }

        /// <summary>
        /// Reads quality from the images node into a long in the range 0 to 100, wrapped the same
        /// way as the image size.
        /// </summary>
        private void SetImageQuality()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//moduleitems/images");
            if (node == null)
                return;

            try
            {
                this.imageQuality = Convert.ToInt64(node.Attributes["quality"].Value, System.Globalization.CultureInfo.InvariantCulture);
                if (imageQuality < 0 || imageQuality > 100)
                    throw new Exception("Image quality must be between 0 - 100");
                
            }
            catch (Exception ex)
            {
                throw new Exception("No valid image quality defined : "
                    + ex.Message);
            }
        }

        /// <summary>
        /// Applies the same check to a quality passed in from ReportSettings.
        /// </summary>
        private void SetImageQuality(long imageQuality)
        {
           
            try
            {
                this.imageQuality = Convert.ToInt64(imageQuality);
                if (this.imageQuality < 0 || this.imageQuality > 100)
                    throw new Exception("Image quality must be between 0 - 100");

            }
            catch (Exception ex)
            {
                throw new Exception("No valid image quality defined : "
                                    + ex.Message);
            }
        }

        /// <summary>
        /// supersize must parse as true or false. The exception thrown inside the try is wrapped
        /// with the outer message.
        /// </summary>
        private void SetImageSupersize()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//moduleitems/images");
            if (node == null)
                return;

            try
            {
                if (!bool.TryParse(node.Attributes["supersize"].Value, out this.imageSupersize))
                    throw new Exception("Specified value for 'image supersize' is not valid");
            }
            catch (Exception ex)
            {
                throw new Exception("No valid image supersize defined : "
                    + ex.Message);
            }
        }

        /// <summary>
        /// An empty logo attribute selects the embedded logo resource. A non-empty path must name
        /// an existing file that System.Drawing can load, otherwise construction fails. A relative
        /// path is resolved against the current working directory.
        /// </summary>
        private void SetLogo()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//global");
            if (node == null)
                return;

            string path = node.Attributes["logo"].Value;

            if (path!=null && path!="")
            {
                if (!File.Exists(path))
                {
                    throw new Exception("No valid logo defined");
                }
                try
                {
                    this.logo = System.Drawing.Image.FromFile(path);
                }
                catch
                {
                    throw new Exception("No valid logo defined");
                }
            }
            else
            {
                this.logo = Resource.logo;
            }
        }

        /// <summary>
        /// toc must be true or false; there is no fallback value.
        /// </summary>
        private void SetTOC()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//global");
            if (node == null)
                return;

            if (!bool.TryParse(node.Attributes["toc"].Value, out this.showTOC))
                throw new Exception("Specified value for TOC is not valid");
        }

        /// <summary>
        /// left, right and indent are all required, and if any one fails to parse a single
        /// exception is thrown.
        /// </summary>
        private void SetMargins()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//moduleitems/margin");
            if(node == null)
                return;

            try
            {
                this.leftMargin = float.Parse(node.Attributes["left"].Value, System.Globalization.CultureInfo.InvariantCulture);
                this.rightMargin = float.Parse(node.Attributes["right"].Value, System.Globalization.CultureInfo.InvariantCulture);
                this.indent = float.Parse(node.Attributes["indent"].Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new Exception("No valid margin or indent defined");
            }
        }

        /// <summary>
        /// Only the default child of moduleitems/colors is read, into moduleItemBackgroundColor.
        /// </summary>
        private void SetModuleItemColors()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//moduleitems/colors");
            if (node == null)
                return;

            this.SetDefaultModuleItemColor(node);
        }

        /// <summary>
        /// ColorConverter accepts WPF color names and hex forms. The ARGB result is copied channel
        /// by channel, so "#FF8000" gives A=255, R=255, G=128, B=0.
        /// </summary>
        private void SetColorAttributeToColor(XmlNode node, ref MigraDoc.DocumentObjectModel.Color bgColor)
        {
            string color = node.Attributes["background"].Value;
            System.Windows.Media.Color col;
            try
            {
                col = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color);
            }
            catch
            {
                throw new Exception("No valid background color specified: " + (node.ParentNode.Name + " " + node.Name));
            }
            bgColor = new MigraDoc.DocumentObjectModel.Color(col.A, col.R, col.G, col.B);
        }

        /// <summary>
        /// Leaves moduleItemBackgroundColor unchanged when there is no default child.
        /// </summary>
        private void SetDefaultModuleItemColor(XmlNode colors)
        {
            XmlNode defaultNode = colors.SelectSingleNode("./default");
            if (defaultNode == null)
                return;
            SetColorAttributeToColor(defaultNode, ref moduleItemBackgroundColor);
        }

        /// <summary>
        /// Each font setter from here on reads one XPath and, if the node exists, builds its field
        /// through SetFontAttributeToFont. An absent node leaves the field null.
        /// </summary>
        private void SetTOCTestCaseFont()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//toc/testcase/font");
            if (node == null)
                return;

            SetFontAttributeToFont(node, ref tOCTestCaseFont);
        }

        private void SetTOCModuleFont()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//toc/module/font");
            if (node == null)
                return;

            SetFontAttributeToFont(node, ref tOCModuleFont);
        }

        private void SetTitlePageTitleFont()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//title/font");
            if (node == null)
                return;

            SetFontAttributeToFont(node, ref titlePageTitleFont);
        }

        private void SetTitlePageInformationFont()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//information/font");
            if (node == null)
                return;

            SetFontAttributeToFont(node, ref titlePageInformationFont);
        }

        private void SetGlobalparameterFont()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//globalparameters/font");
            if (node == null)
                return;

            SetFontAttributeToFont(node, ref globalparameterFont);
        }

        private void SetParameterFont()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//parameters/font");
            if (node == null)
                return;

            SetFontAttributeToFont(node, ref parameterFont);
        }
         
        private void SetModuleItemFont()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//moduleitems/font");
            if (node == null)
                return;

            SetFontAttributeToFont(node, ref modItemFont);
        }

        private void SetModuleFont()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//headers/module/font");
            if (node == null)
                return;

            SetFontAttributeToFont(node, ref modFont);
        }


        private void SetTestCaseFont()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//headers/testcase/font");
            if (node == null)
                return;

            SetFontAttributeToFont(node, ref tcFont);
        }

        private void SetFolderFont()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//headers/folder/font");
            if (node == null)
                return;

            SetFontAttributeToFont(node, ref folderFont);
        }

        private void SetMGFont()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//headers/modulegroup/font");
            if (node == null)
                return;

            SetFontAttributeToFont(node, ref mgFont);
        }

        private void SetIterationFont()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//headers/iteration/font");
            if (node == null)
                return;
            SetFontAttributeToFont(node, ref iterationFont);
        }

        /// <summary>
        /// Builds a font from the name, size, color and bold attributes. The name is lowercased
        /// and, if not installed, replaced by the first installed of open sans, helvetica and
        /// arial. If none of these is installed it throws.
        /// </summary>
        private void SetFontAttributeToFont(XmlNode node, ref Font font)
        {
            string name = node.Attributes["name"].Value.ToLowerInvariant();
            string size = node.Attributes["size"].Value;

            if (this.CheckFontAvailable(name)==false)
            {
                if (this.CheckFontAvailable("open sans") == true)
                    name = "open sans";

                else if (this.CheckFontAvailable("helvetica") == true)
                    name = "helvetica";

                else if (this.CheckFontAvailable("arial") == true)
                    name = "arial";

                else
                    throw new Exception("No valid font found");
            }

            //Size
            System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.InvariantCulture;
            double sizeDouble = 1;
            // If the size does not parse, TryParse leaves 0 and this throws; a parsed size above
            // 13 also throws. So "10" gives a 10 point font and "14" fails.
            if ((!double.TryParse(size, System.Globalization.NumberStyles.Any, provider, out sizeDouble) && sizeDouble < 8) || sizeDouble > 13)
            {
                throw new Exception("Specified font size is not valid: " + (node.ParentNode.Name + " " + node.Name));
            }
            font = new Font(name, sizeDouble);

            //Color
            System.Windows.Media.Color col = System.Windows.Media.Colors.Black;
            // Black is kept when the color attribute is missing, because the resulting error lacks
            // "No valid color" and is swallowed below. An unparsable color string is rethrown.
            try
            {
                string color = node.Attributes["color"].Value;
                try
                {
                    col = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color);
                }
                catch
                {
                    throw new Exception("No valid color specified: " + (node.ParentNode.Name + " " + node.Name));
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("No valid color"))
                    throw ex;
            }
            // The font color keeps the alpha channel as well.
            font.Color = new MigraDoc.DocumentObjectModel.Color(col.A, col.R, col.G, col.B);

            //Bold
            bool bolBold = false;
            // Bold defaults to false. A missing attribute and a value Convert.ToBoolean rejects
            // are both swallowed by the outer catch, leaving false.
            try
            {
                string bold = node.Attributes["bold"].Value;
                try
                {
                    if (bold != null)
                    {
                        bolBold = Convert.ToBoolean(bold);
                    }
                }
                catch
                {
                    throw new Exception("No valid boolean value: " + (node.ParentNode.Name + " " + node.Name));
                }
            }
            catch
            {
            }
            font.Bold = bolBold;
        }

        /// <summary>
        /// Linear, case-insensitive match against availableFonts that returns on the first hit.
        /// </summary>
        private bool CheckFontAvailable(string fontName)
        {
            bool contains = false;
            foreach (string name in availableFonts)
            {
                if (name.ToLowerInvariant() == fontName.ToLowerInvariant())
                    return true;
            }

            return contains;
        }
        
        /// <summary>
        /// Each container background setter takes the first node in document order that matches its
        /// XPath, and requires a parseable background attribute on it.
        /// </summary>
        private void SetModuleGroupBackground()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//modulegroup/colors");
            if (node == null)
                return;

            SetContainerColorAttributeToColor(node, ref mgBackgroundColor);
        }

        private void SetFolderBackground()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//folder/colors");
            if (node == null)
                return;

            SetContainerColorAttributeToColor(node, ref folderBackgroundColor);
        }

        private void SetTestCaseBackground()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//testcase/colors");
            if (node == null)
                return;

            SetContainerColorAttributeToColor(node, ref tcFBackgroundColor);
        }

        private void SetModuleBackground()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//module/colors");
            if (node == null)
                return;

            SetContainerColorAttributeToColor(node, ref modBackgroundColor);
        }

        private void SetIterationBackround()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//iteration/colors");
            if (node == null)
                return;

            SetContainerColorAttributeToColor(node, ref iterationBackgroundColor);
        }
        
        private void SetGlobalparameterBackground()
        {
            XmlNode node = null;
            node = this.doc.SelectSingleNode(".//globalparameters/colors");
            if (node == null)
                return;

            SetContainerColorAttributeToColor(node, ref globalparameterBackgroundColor);
        }

        /// <summary>
        /// Same conversion as SetColorAttributeToColor, with the error message naming the node and
        /// its parent.
        /// </summary>
        private void SetContainerColorAttributeToColor(XmlNode node, ref MigraDoc.DocumentObjectModel.Color bgColor)
        {
            string color = node.Attributes["background"].Value;
            System.Windows.Media.Color col;
            try
            {
                col = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color);
            }
            catch
            {
                throw new Exception("No valid background color specified: " + (node.ParentNode.Name + " " + node.Name));
            }

            bgColor = new MigraDoc.DocumentObjectModel.Color(col.A, col.R, col.G, col.B);
        }
    }
}
