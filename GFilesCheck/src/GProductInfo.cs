/*
 * Holds one pass's settings: product ID, name, base path, log path and a map from version key to
 * expected version, plus the fixed table that translates menu numbers to product names.
 */
using System.Collections.Generic;

namespace GFilesCheck
{
    class GProductInfo
    {
        Dictionary<string, string> _Versions;
        public static Dictionary<int, string> GetProductList()
        {
            return new Dictionary<int, string>()
            {
                {1, "GeviScope"},
                {2, "G-Core"},
                {3, "G-Sim"},
                {4, "GeViSoft" },
                {99, "FreeProduct" },
            };
        }
        public string ProductName { get; set; }
        public int ProductID { get; set; }
        public string ProductBasePath { get; set; }
        public string LogOutputPath { get; set; }
        /// <summary>
        /// The getter creates an empty map whenever the field is null, so assigning null still
        /// never yields null.
        /// </summary>
        public Dictionary<string, string> Versions
        {
            get
            {
                if(_Versions == null)
                {
                    _Versions = new Dictionary<string, string>();
                }
                return _Versions;
                
            }
            set
            {
                _Versions = value;
            }
        }
    }
}
