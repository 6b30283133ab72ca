using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using Ranorex.Libs;

namespace Ranorex.Core
{
    /// <summary>
    /// Base class for all glue rules that produce a lineage.
    /// </summary>
    [Serializable]
    public abstract class LineageGlueRule : Descriptor
    {
        readonly string sourceFlavorName;
        readonly string outputFlavorName;
        readonly Action action;
        readonly IList<string> after;
        readonly IList<string> before;

        /// <summary>
        /// Specifies the action to be taken during execution with regards to
        /// the bucket lineage.
        /// </summary>
        public enum Action
        {
            /// <summary>
            /// Creates a new lineage.
            /// </summary>
            Create,
            /// <summary>
            /// Replaces the last lineage element with an element of the
            /// <see cref="LineageGlueRule.OutputFlavor">flavor</see>.
            /// </summary>
            Replace
        }

        [NonSerialized]
        Flavor sourceFlavor;

        [NonSerialized]
        Flavor outputFlavor;

        /// <summary>
        /// Indicates the executing action of this lineage glue rule.
        /// </summary>
        public Action ExecutionAction { get { return action; } }

        /// <summary>
        /// Returns a read-only copy of a list of rule display names. This rule
        /// will be applied at the end of the group of rule that follows the subgroup
        /// that starts with the names in this list.
        /// </summary>
        public IList<string> After
        {
            get
            {
                return after;
            }
        }

        /// <summary>
        /// Returns a read-only copy of a list of rule display names. This rule
        /// will be applied at the end of the group of rule that starts with the names in
        /// this list and before any rule that follows.
        /// </summary>
        public IList<string> Before
        {
            get
            {
                return before;
            }
        }

        internal string SourceFlavorName
        {
            get
            {
                return sourceFlavorName;
            }
        }


        internal string OutputFlavorName
        {
            get
            {
                return outputFlavorName;
            }
        }

        /// <summary>
        /// Executes this glue rule on the given execution state.
        /// </summary>
        public abstract void Execute(GlueRuleExecutionState state);

        /// <summary>
        /// Initializes a new instance of the <see cref="LineageGlueRule"/> class.
        /// </summary>
        /// <param name="displayName">
        /// The display name to set. Can be <c>null</c>.
        /// </param>
        /// <param name="description">
        /// The description to set. Can be <c>null</c>.
        /// </param>
        /// <param name="sourceFlavorName">
        /// The source flavor name to use. Can be <c>null</c>.
        /// </param>
        /// <param name="outputFlavorName">
        /// The output flavor name to use. Can not be <c>null</c>.
        /// </param>
        /// <param name="action">
        /// Indicates the action to take.
        /// </param>
        /// <param name="after">
        /// Enables rule ordering during execution. List of display names of
        /// rules. This rule will be applied at the end of the group of rule that
        /// follows the subgroup that starts with the names in this list.This
        /// can be <c>null</c>.
        /// </param>
        /// <param name="before">
        /// Enables rule ordering during execution. List of display names of
        /// rules. This rule will be applied at the end of the group of rule that
        /// starts with the names in this list and before any rule that follows.This
        /// can be <c>null</c>.
        /// </param>
        protected LineageGlueRule(string displayName, string description,
          string sourceFlavorName, string outputFlavorName, Action action, string[] after, string[] before)
          : base(displayName, description)
        {
            if (outputFlavorName == null)
                throw new ArgumentNullException("outputFlavorName");

            if (after == null) after = new string[0];
            if (before == null) before = new string[0];

            this.sourceFlavorName = sourceFlavorName;
            this.outputFlavorName = outputFlavorName;
            this.action = action;
            this.after = new ReadOnlyListWrapper<string>(after.Select(x => Descriptor.CreateCaseInsensitiveIdentifier(x)).ToList());
            this.before = new ReadOnlyListWrapper<string>(before.Select(x => Descriptor.CreateCaseInsensitiveIdentifier(x)).ToList());
        }

        /// <summary>
        /// Simplified constructor.
        /// </summary>
        /// <seealso cref="LineageGlueRule(string, string, string, string, Action, string[], string[])"/>
        protected LineageGlueRule(string displayName, string description,
                                  string sourceFlavorName, string outputFlavorName, Action action)
            : this(displayName, description, sourceFlavorName, outputFlavorName, action, new string[0], new string[0])
        {
        }

        /// <summary>
        /// Returns the source flavor.
        /// </summary>
        public Flavor SourceFlavor
        {
            get
            {
                return sourceFlavor;
            }
            internal set
            {
                sourceFlavor = value;
            }
        }

        /// <summary>
        /// Gets the output flavor.
        /// </summary>
        public Flavor OutputFlavor
        {
            get
            {
                return outputFlavor;
            }
        }

        internal void BindFlavorNames()
        {
            if (!string.IsNullOrEmpty(sourceFlavorName))
                sourceFlavor = ElementEngine.Instance.Flavors[sourceFlavorName];
            outputFlavor = ElementEngine.Instance.Flavors[outputFlavorName];
        }
    }
}
