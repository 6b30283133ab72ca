/*
 * Holds the project-type GUIDs that solution parsing compares against for C# projects, VB.NET
 * projects and solution folders.
 */
using System;

namespace Ranorex.Tools.CommonVersionUpgrader.Parser
{
    /// <summary>
    /// See: http://www.mztools.com/articles/2008/MZ2008011.aspx
    /// </summary>
    static class ProjectTypeGuids
    {
        public static Guid CSharp = Guid.Parse("{fae04ec0-301f-11d3-bf4b-00c04f79efbc}");
        public static Guid VBNet = Guid.Parse("{f184b08f-c81c-45f6-a57f-5abd9991f28f}");
        public static Guid FolderGuid = Guid.Parse("{2150e333-8fdc-42a3-9474-1a3956d46de8}");
    }
}
