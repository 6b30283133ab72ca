namespace Ranorex.Core.Utils.Xml
{
    /// <summary>
    /// Wraps data in a CDATA section, so it survives as text inside an XML settings file.
    /// Unwrapping data without the section returns it unchanged.
    /// </summary>
    internal sealed class CDataWrapper : IDataWrapper
    {
        private const string Start = "<![CDATA[";
        private const string End = "]]>";

        public string Unwrap(string data)
        {
            if (data == null)
                return null;
            var trimmed = data.Trim();
            if (trimmed.StartsWith(Start) && trimmed.EndsWith(End))
                return trimmed.Substring(Start.Length, trimmed.Length - Start.Length - End.Length).Replace("]]]]><![CDATA[>", End);
            return data;
        }

        public string Wrap(string data)
        {
            if (data == null)
                return null;
            // a "]]>" inside the data is split over two sections
            return Start + data.Replace(End, "]]]]><![CDATA[>") + End;
        }
    }
}
