using System.Text;

namespace Ranorex.Libs
{
    /// <summary>
    /// Helpers of the web plug-ins.
    /// </summary>
    public static class WebUtil
    {
        /// <summary>
        /// Turns a CSS style name ("background-color") into the name of the DOM style property ("backgroundColor").
        /// </summary>
        public static string FixStyleName(string name)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOf('-') < 0)
                return name;
            var result = new StringBuilder(name.Length);
            var upper = false;
            foreach (var c in name.Trim())
            {
                if (c == '-')
                {
                    upper = result.Length > 0;
                    continue;
                }
                result.Append(upper ? char.ToUpperInvariant(c) : c);
                upper = false;
            }
            return result.ToString();
        }
    }
}
