/*
 * Disposable watcher over a local settings file and an optional solution file, switched on and off
 * with Enable and Disable. It is the type that IConfigIO.CreateFileWatcher returns.
 */
using System;

using Ranorex.Common.Types;

namespace Ranorex.Core
{
    internal interface ISettingsFilesWatcher : IDisposable
    {
        void Enable();

        void Disable();

        /// <summary>
        /// The two overloads differ only in passing the local file as a raw string or as an
        /// AbsoluteFilePath.
        /// </summary>
        void SetFiles(string localFile, Opt<AbsoluteFilePath> solutionFile);

        void SetFiles(AbsoluteFilePath localFile, Opt<AbsoluteFilePath> solutionFile);
    }
}
