using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Components.TestExecution
{
    /// <summary>
    /// Contains all non-global information that is passed along the execution steps.
    /// </summary>
    internal struct StepExecutionInformation
    {
        /// <summary>
        /// Because this is a struct, it is copied when passed to a step. Changes reach later steps
        /// only through the NewConfig that the step returns.
        /// </summary>
        public string TestExecutionPackage
        {
            get;
            set;
        }
        public IEnumerable<Pattern> ArtifactPattens
        {
            get;
            set;
        }

        public Optimizations Optimizations
        {
            get;
            set;
        }
    }
}
