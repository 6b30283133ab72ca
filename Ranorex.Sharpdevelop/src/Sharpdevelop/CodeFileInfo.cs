/*
 * Holds the text of one generated code file together with its project and file name, and caches
 * the hash of that text and the result of the last hash-based update check. Assigning Code resets
 * both caches, so new text is always checked again. The project item for the file is looked up
 * lazily. InitializeCode calls the handler given to the constructor only while Code is still null,
 * so the handler can supply the text the first time it is needed.
 */
using System;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom.CSharp;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Core;
using Ranorex.Core.Repository;


namespace Ranorex.Sharpdevelop
{
    /// <summary>
    ///Resembles a physical file the CodeGen system generates.
    ///Several of these can belong to the same CodeGenInfo, which groups these files together.
    /// </summary>
    public class CodeFileInfo
    {
        #region Private Fields

        private readonly Action<CodeFileInfo> initializeHandler;
        #endregion Private Fields
        #region Public Properties

        public FileProjectItem FileProjectItem
        {
            get
            {
                // The lookup is retried on each access while it finds nothing; once a project item
                // is found it is cached.
                if (fileProjectItem == null && Project != null) {
                    fileProjectItem = Project.FindFile(FileName);
                }
                return fileProjectItem;
            }
        }

        public IProject Project { get; private set; }
        public string FileName { get; private set; }

        public string Code {
            get { return code; }
            set {
                // Clearing this makes CodeHashUpdateResult report CodeHashCheckRequired again, so
                // the new text is compared against the tracker.
                codeHashUpdateResult = null;
                // A null value stores a null hash, which CodeHash later replaces with the hash of
                // the empty string.
                codeHash = value != null ? value.GetHashCode() : (int?)null;
                code = value;
            }
        }

        /// <summary>
        /// All four arguments are required; a null one throws ArgumentNullException.
        /// </summary>
        public CodeFileInfo(string codeFileName, IProject project, Action<CodeFileInfo> initializeHandler, string metadataTagName)
        {
            if(project == null)
                throw new ArgumentNullException("project");
            if (metadataTagName == null)
                throw new ArgumentNullException("MetadataTagName");
            if (codeFileName == null)
                throw new ArgumentNullException("codeFileName");
            if (initializeHandler == null)
                throw new ArgumentNullException("initializeHandler");
            Project = project;
            MetadataTagName = metadataTagName;
            FileName = codeFileName;
            this.initializeHandler = initializeHandler;
        }


        public string MetadataTagName { get; set; }
        /// <summary>
        /// CodeGenInfo.IsCodeUpdateRequired treats a CodeHash equal to this value as needing no
        /// update.
        /// </summary>
        public int? RawHashBeforeEdit { get; set; }
        public void InitCode(string code)
        {
            Code = code;
        }
        #endregion Public Properties
        #region Internal properties

        public int CodeHash
        {
            // When Code is null, the empty-string hash is cached in codeHash and returned until
            // Code is assigned again.
            get { return Code != null ? (codeHash = codeHash ?? Code.GetHashCode()).Value : (codeHash = codeHash ?? "".GetHashCode()).Value; }
        }

        public UpdateRequiredResult CodeHashUpdateResult
        {
            // An unset result defaults to CodeHashCheckRequired, and that default is stored.
            get { return (codeHashUpdateResult = codeHashUpdateResult ?? UpdateRequiredResult.CodeHashCheckRequired).Value;}
            set { codeHashUpdateResult = value;}
        }

        internal void InitializeCode()
        {
            var handler = initializeHandler;
            // The handler runs only while Code is null, so calling this again after the code is
            // set does nothing.
            if (handler != null && Code == null)
                handler(this);
        }
        #endregion Internal properties

        #region Private Fields
        FileProjectItem fileProjectItem;
        string code;
        int? codeHash;
        UpdateRequiredResult? codeHashUpdateResult;
        #endregion Private Fields
    }
}
