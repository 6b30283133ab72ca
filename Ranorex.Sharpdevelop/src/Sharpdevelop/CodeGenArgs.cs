/*
 * Event data carrying the CodeGenInfo about to be processed and a Cancel flag that handlers can
 * set.
 */
using System;
using ICSharpCode.Core;

namespace Ranorex.Sharpdevelop
{

    /// <summary>
    /// EventArgs passed to CodeGenerator.CodeGenBegins event
    /// </summary>
    public class CodeGenArgs : EventArgs
    {
        public CodeGenArgs(CodeGenInfo info)
        {
            CodeGenInfo = info;
        }
        public bool Cancel { get; set; }
        public CodeGenInfo CodeGenInfo { get; set;}
    }
}
