/*
 * Finds the external repository referenced by a record table XML document. It returns the
 * repository's absolute path as a sequence of zero or one element and records path errors as
 * warnings in Messages.
 */
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Libs.Xml;
using Ranorex.Common.Extensions;

namespace Ranorex.Tools.CommonVersionUpgrader.Parser
{
    internal class RecordTableParser
    {
        public RecordTableParser(AbsoluteFilePath recordTableFile)
        {
            recordTableFile.Check();
            this.recordTableFile = recordTableFile;
        }

        public IEnumerable<Message> Messages
        {
            get { return messages; }
        }

        IList<Message> messages = new List<Message>();

        AbsoluteFilePath recordTableFile;

        internal IEnumerable<AbsoluteFilePath> ResolveExternalRepositoryFilename()
        {
            // The first preview entry has a check that accepts the embedded-repository attribute
            // only when it parses as boolean true, and it sets no replacement value. The second
            // entry names the repository node's relative path attribute.
            var word = XmlTools.PreviewXmlAttribute(recordTableFile.Value, new PreviewXmlData(RecordTable.XmlNodeName, RecordTable.EmbeddedrepositoryAttributeName, (string attributeValue, out string checkedAttributeValue) =>
              {
                  checkedAttributeValue = null;
                  bool b;
                  return bool.TryParse(attributeValue, out b) && b;
              }),
              new PreviewXmlData(ElementRepository.RepositoryXmlNodeName, RecordTable.RelativepathAttributeName));


            // A null preview result yields an empty sequence rather than null.
            if (word == null) return Enumerable.Empty<AbsoluteFilePath>();

            {
                FilePath? fp = null;
                try
                {
                    fp = FilePath.FromString(word);
                    if (fp.IsAbsolute)
                        return GenericExtensions.ToEnumerable(fp.ToAbsolute());

                    // Relative paths resolve against the record table's own directory, and a
                    // resolution failure falls through to the warning and then to an empty
                    // sequence.
                    return GenericExtensions.ToEnumerable(fp.ToAbsolute(recordTableFile.Directory));
                }
                catch (Exception ex)
                {
                    var foundFp = fp != null ? fp.Value : word;
                    var msg = new Message(Message.MessageLevel.Warning, ex.Message, foundFp);
                    messages.Add(msg);
                }
            }
            return Enumerable.Empty<AbsoluteFilePath>();
        }
    }
}
