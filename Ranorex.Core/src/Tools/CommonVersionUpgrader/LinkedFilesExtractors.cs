using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Tools.CommonVersionUpgrader.Parser;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// This class gets linked files of a specific file extension. For example
    /// a <see cref="RecordTableParser"/> to get all linked files in a .rxrec file.
    /// </summary>
    internal abstract class LinkedFileExtractor
    {
        /// <summary>
        /// Gets this file
        /// </summary>
        internal AbsoluteFilePath File { get; private set; }

        /// <summary>
        /// Subclasses supply the raw lists; the public wrappers remove duplicates.
        /// </summary>
        protected abstract IEnumerable<AbsoluteFilePath> DirectlyLinkedFilesImpl();
        protected abstract IEnumerable<AbsoluteFilePath> RelatedFilesImpl();
        protected abstract IEnumerable<Message> MessagesImpl();

        protected LinkedFileExtractor(AbsoluteFilePath file)
        {
            File = file;
        }

        /// <summary>
        /// Gets all directly linked files (only one parser level)
        /// </summary>
        /// <returns><see cref="IEnumerable{AbsoluteFilePath}"/></returns>
        public IEnumerable<AbsoluteFilePath> DirectlyLinkedFiles()
        {
            // Wrapped in a HashSet, so duplicate links come back only once.
            return new HashSet<AbsoluteFilePath>(DirectlyLinkedFilesImpl());
        }

        /// <summary>
        /// Gets all files related to this file (e.g. the repository used by a recording)
        /// </summary>
        /// <returns><see cref="IEnumerable{AbsoluteFilePath}"/></returns>
        public IEnumerable<AbsoluteFilePath> RelatedFiles()
        {
            return new HashSet<AbsoluteFilePath>(RelatedFilesImpl());
        }

        /// <summary>
        /// Gets all messages
        /// </summary>
        /// <returns><see cref="IEnumerable{T}"/></returns>
        public IEnumerable<Message> Messages()
        {
            return MessagesImpl();
        }
    }

    /// <summary>
    /// This class parses all linked files in a .rxsln file
    /// </summary>
    internal sealed class SolutionExtractor : LinkedFileExtractor
    {
        private readonly SolutionItemParser sp;
        
        /// <summary>
        /// Creates a new instance of the <see cref="SolutionExtractor"/>
        /// </summary>
        /// <param name="file">The solution file</param>
        public SolutionExtractor(AbsoluteFilePath file) : base(file)
        {
            // The parser is created here in the constructor, so it starts from the file as it is
            // at that point.
            this.sp = new SolutionItemParser(File);
        }
        protected override IEnumerable<AbsoluteFilePath> DirectlyLinkedFilesImpl()
        {
            return sp.ExtractFiles();
        }

        protected override IEnumerable<AbsoluteFilePath> RelatedFilesImpl()
        {
            return Enumerable.Empty<AbsoluteFilePath>();
        }

        protected override IEnumerable<Message> MessagesImpl()
        {
            return sp.Messages;
        }
    }

    /// <summary>
    /// This class parses all linked files in a project file
    /// </summary>
    internal sealed class ProjectExtractor : LinkedFileExtractor
    {  
        private readonly ProjectItemParser pp;
        
        /// <summary>
        /// Creates a new instance of the <see cref="ProjectExtractor"/>
        /// </summary>
        /// <param name="file">The project file</param>
        public ProjectExtractor(AbsoluteFilePath file) : base(file)
        {
            this.pp = new ProjectItemParser(File);
        }
        protected override IEnumerable<AbsoluteFilePath> DirectlyLinkedFilesImpl()
        {
            return pp.ExtractProjectItemFiles();
        }

        protected override IEnumerable<AbsoluteFilePath> RelatedFilesImpl()
        {
            return Enumerable.Empty<AbsoluteFilePath>();
        }

        protected override IEnumerable<Message> MessagesImpl()
        {
            return pp.Messages;
        }
    }

    /// <summary>
    /// This class parses all linked files in a .rxrec file
    /// </summary>
    internal sealed class RecordTableExtractor : LinkedFileExtractor
    {
        private readonly RecordTableParser rtp;
        
        /// <summary>
        /// Creates a new instance of the <see cref="RecordTableExtractor"/>
        /// </summary>
        /// <param name="file">The parsed file</param>
        public RecordTableExtractor(AbsoluteFilePath file) : base(file)
        {
            this.rtp = new RecordTableParser(File);
        }
        protected override IEnumerable<AbsoluteFilePath> DirectlyLinkedFilesImpl()
        {
            return Enumerable.Empty<AbsoluteFilePath>();
        }

        protected override IEnumerable<AbsoluteFilePath> RelatedFilesImpl()
        {
            // A recording's related files are the external repositories it uses; it has no
            // directly linked files.
            return rtp.ResolveExternalRepositoryFilename();
        }

        protected override IEnumerable<Message> MessagesImpl()
        {
            return rtp.Messages;
        }
    }

    /// <summary>
    /// This class is only used as an empty linked files extractor.
    /// </summary>
    internal sealed class NoOpExtractor : LinkedFileExtractor
    {
        /// <summary>
        /// Creates a new instance of the <see cref="NoOpExtractor"/>
        /// </summary>
        /// <param name="file">The file.</param>
        public NoOpExtractor(AbsoluteFilePath file) : base(file)
        {            
        }
        protected override IEnumerable<AbsoluteFilePath> DirectlyLinkedFilesImpl()
        {
            return Enumerable.Empty<AbsoluteFilePath>();
        }

        protected override IEnumerable<AbsoluteFilePath> RelatedFilesImpl()
        {
            return Enumerable.Empty<AbsoluteFilePath>();
        }

        protected override IEnumerable<Message> MessagesImpl()
        {
            return Enumerable.Empty<Message>();
        }
    }
}
