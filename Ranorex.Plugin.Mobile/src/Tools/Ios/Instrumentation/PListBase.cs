/*
 * Reads a property list from a stream into a dictionary, lets a subclass pick out its values in
 * Parse, and writes the dictionary back as XML. infoPlistDict is set only by LoadAndParse, so a
 * subclass runs it before SaveData or InfoPlistDict are used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PlistCS;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{

    abstract class PListBase
    {
        protected Dictionary<string, object> infoPlistDict;


        protected abstract void Parse();

        protected PListBase(Stream stream)
        {
            this.Stream = stream ?? throw new ArgumentNullException(nameof(stream));
        }

        protected Stream Stream { get; private set; }

        internal byte[] SaveData()
        {
            using (var outputStream = new MemoryStream())
            {
                Plist.writeXml(infoPlistDict, outputStream);
                return outputStream.ToArray();
            }
        }

        /// <summary>
        /// The two try blocks keep read failures apart from Parse failures, and each one keeps only
        /// the message of the caught exception.
        /// </summary>
        protected void LoadAndParse()
        {
            try
            {
                // A plist whose root is not a dictionary fails in this cast and is reported as a
                // load failure.
                infoPlistDict = (Dictionary<string, object>) Plist.readPlist(Stream, plistType.Auto);
            }
            catch (Exception e)
            {
                throw new RanorexException("Could not load info plist from stream. " + e.Message);
            }
            try
            {
                Parse();
            }
            catch (Exception e)
            {
                throw new RanorexException(
                    "Could not parse plist content ." + e.Message);
            }
        }

        internal Dictionary<string, object> InfoPlistDict => infoPlistDict;
    }
}
