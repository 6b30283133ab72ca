/*
 * Reads the run configurations and returns them as a list.
 */
using System.Collections.Generic;

namespace Ranorex.Dex.Client.Panel.Logic.Environment
{
    public interface IRunConfigReader
    {
        List<RunConfigInfo> Read();
    }
}
