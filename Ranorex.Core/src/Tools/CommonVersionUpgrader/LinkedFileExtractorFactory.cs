/*
 * Picks a linked-file extractor for a file by its extension, using a table of factory delegates
 * that is filled once and shared. On first access to Instance, the project extensions map to
 * ProjectExtractor, the solution extensions to SolutionExtractor and the recording extension to
 * RecordTableExtractor. GetExtractor looks the file's extension up in that table, calls the
 * delegate for a match and otherwise returns a NoOpExtractor, so callers never get null.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Core;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// Returns <see cref="LinkedFileExtractor"/> instances for specific files.
    /// </summary>
    internal sealed class LinkedFileExtractorFactory
    {
        private static LinkedFileExtractorFactory instance;
        /// <summary>
        /// Returns the instance of the <see cref="LinkedFileExtractorFactory"/>
        /// </summary>
        public static LinkedFileExtractorFactory Instance
        {
            get
            {
                // The table is built on the first call and reused after that.
                if (instance != null)
                {
                    return instance;
                }

                var factory = new LinkedFileExtractorFactory();
                // Each key is a dot plus the StringTools name, because GetExtractor looks keys up
                // with file.File.Extension.
                factory.RegisterExtractor(new FileExtension((CaseInsensitiveString)("." + StringTools.VisualBasicProject)), f => new ProjectExtractor(f));
                factory.RegisterExtractor(new FileExtension((CaseInsensitiveString)("." + StringTools.CSharpProject)), f => new ProjectExtractor(f));
                factory.RegisterExtractor(new FileExtension((CaseInsensitiveString)("." + StringTools.SolutionExtension)), f => new SolutionExtractor(f));
                factory.RegisterExtractor(new FileExtension((CaseInsensitiveString)("." + StringTools.VisualStudioSolution)), f => new SolutionExtractor(f));
                factory.RegisterExtractor(new FileExtension((CaseInsensitiveString)("." + StringTools.RecordingExtension)), f => new RecordTableExtractor(f));
                instance = factory;
                
                return instance;
            }
        }

        /// <summary>
        /// Gets the extractor for a given file. If no extractor is registered, returns <see cref="NoOpExtractor"/>
        /// </summary>
        /// <param name="file">The file for which an extractor will be returned</param>
        public LinkedFileExtractor GetExtractor(AbsoluteFilePath file)
        {
            var fileExtension = file.File.Extension;
            Func<AbsoluteFilePath, LinkedFileExtractor> extractor;
            // An extension that is not registered is not an error; it leads to the empty extractor
            // below.
            if (extensionToExtractors.TryGetValue(fileExtension, out extractor))
            {
                // Each call builds a new extractor, and the extractor's constructor builds its own
                // parser, so no parse state is shared between calls.
                return extractor(file);    
            }   
            return new NoOpExtractor(file);
        }
        
        private readonly IDictionary<FileExtension, Func<AbsoluteFilePath, LinkedFileExtractor>> extensionToExtractors =
            new Dictionary<FileExtension, Func<AbsoluteFilePath, LinkedFileExtractor>>(); 
            
        private void RegisterExtractor(FileExtension ext, Func<AbsoluteFilePath, LinkedFileExtractor> extractor)
        {
            // The indexer overwrites, so registering the same extension twice keeps only the later
            // delegate.
            extensionToExtractors[ext] = extractor;
        }
    }
}
