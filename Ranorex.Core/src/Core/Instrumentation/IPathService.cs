using System.IO;
using Ranorex.Core.Controls;
using Ranorex.Core.Remoting;
using Ranorex.Core.Testing;
using Ranorex.Core.Messaging;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Ranorex.Libs;
using PluginResources = Ranorex.Core.CoreResources;
using Ranorex.Core.Utils;
using System.Diagnostics.CodeAnalysis;

namespace Ranorex.Core.Instrumentation
{
    internal interface IPathService
    {
        /// <summary>
        /// Resolves the paths.
        /// </summary>
        /// <param name="platform">The platform.</param>
        /// <param name="pathId">The path identifier.</param>
        string GetSpecialPath(RemotePlatform platform, string pathId);

        /// <summary>
        /// Gets the path where the operation copied to.
        /// </summary>
        /// <param name="platform">The platform.</param>
        /// <param name="sourcePath">File or folder path or search pattern.</param>
        /// <param name="operation">Operation to execute.</param>
        string GetOperationResultPath(RemotePlatform platform, string sourcePath, string operation);

        /// <summary>
        /// Resolves output file and dir of given file path and operation.
        /// </summary>
        /// <param name="targetPath">The target path.</param>
        /// <param name="source">The source.</param>
        /// <param name="outDir">The out dir.</param>
        /// <param name="outFile">The out file.</param>
        void ResolveOutFile(string targetPath, string source, out string outDir, out string outFile);
    }
}
