namespace Ranorex.Integrations.TestRail.Core.RestApi {
    using System.Collections.Generic;
    
    /// <summary>
    /// A file (i.e., an object with a fileName property and with data providing a Stream), noting
    /// that the Stream property must be disposed by the user when no longer needed.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "11.12.16.0 (NJsonSchema v9.10.19.0 (Newtonsoft.Json v9.0.0.0))")]
    public class FileParameter
    {
        public FileParameter(System.IO.Stream data)
            : this(data, null)
        {
        }

        public FileParameter(System.IO.Stream data, string fileName)
        {
            Data = data;
            FileName = fileName;
        }
       
        /// <summary>
        /// Gets the file data.
        /// </summary>
        public System.IO.Stream Data { get; private set; }
       
        /// <summary>
        /// Gets the file name.
        /// </summary>
        public string FileName { get; private set; }
    }

    /// <summary>An exception thrown for an invalid response with more details.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "11.12.16.0 (NJsonSchema v9.10.19.0 (Newtonsoft.Json v9.0.0.0))")]
    public partial class ClientException : System.Exception
    {
        public string StatusCode { get; private set; }

        public string Response { get; private set; }

        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>> Headers { get; private set; }

        public ClientException(string message, string statusCode, string response, System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>> headers, System.Exception innerException)
            : base(message, innerException)
        {
            StatusCode = statusCode;
            Response = response;
            Headers = headers;
        }

        public override string ToString()
        {
            return string.Format("HTTP Response: \n\n{0}\n\n{1}", Response, base.ToString());
        }
    }

     /// <summary>An exception thrown for an invalid response with more details.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "11.12.16.0 (NJsonSchema v9.10.19.0 (Newtonsoft.Json v9.0.0.0))")]
    public class ClientException<TResult> : ClientException
    {
        public TResult Result { get; private set; }

        public ClientException(string message, string statusCode, string response, System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>> headers, TResult result, System.Exception innerException)
            : base(message, statusCode, response, headers, innerException)
        {
            Result = result;
        }
    }
}
