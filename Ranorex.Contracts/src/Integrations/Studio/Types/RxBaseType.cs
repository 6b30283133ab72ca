using System;
using Ranorex.Common.Data;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Ranorex.Contracts.Integrations.Studio.Types
{
    /// <summary>
    /// Common node of the studio project tree. JSON holds only Id, Pid and Name, in that order;
    /// StudioData and TestRailData are left out.
    /// </summary>
    internal abstract class RxBaseType : IFlatListNode<SuperId>, TreeOperationExtensions.IAddChild<RxBaseType>, TreeOperationExtensions.IGetChildren<RxBaseType>
    {
        public abstract RxBaseType Clone();
        protected abstract void AddChildImpl(RxBaseType child);
        protected abstract IEnumerable<RxBaseType> GetChildrenImpl();

        /// <summary>
        /// Compares two <see cref="RxBaseType"/> instances if they represent the same node (the studio id is identical and the type is the same)
        /// </summary>
        /// <param name="x">The first type to compare.</param>
        /// <param name="y">The second type to compare.</param>
        /// <returns>True, if both nodes are of the same type and the studio id is the same (the node is the same).</returns>
        public static bool IdentityEqual(RxBaseType x, RxBaseType y)
            => x != null && y != null && x.IdentityEqual(y);

        /// <summary>
        /// The identifier for contained in project items.
        /// </summary>
        [JsonProperty(PropertyName = "Id", Order = 0)]
        public SuperId StudioIdentifier { get; set; }

        /// <summary>
        /// The identifier of the parent item.
        /// </summary>
        [JsonProperty(PropertyName = "Pid", Order = 1)]
        public SuperId ParentIdentifier { get; set; }

        /// <summary>
        /// The display name.
        /// </summary>
        [JsonProperty(PropertyName = "Name", Order = 2)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the studio data.
        /// </summary>
        /// <value>The studio data.</value>
        [JsonIgnore]
        public object StudioData { get; set; }

        /// <summary>
        /// Gets or sets the test rail data.
        /// </summary>
        /// <value>The test rail data.</value>
        [JsonIgnore]
        public object TestRailData { get; set; }

        #region JSON ignores
        /// <summary>
        /// Explicit implementations let BuildRootNodes key nodes by StudioIdentifier and find
        /// parents by ParentIdentifier.
        /// </summary>
        [JsonIgnore]
        SuperId IFlatListNode<SuperId>.Id => StudioIdentifier;

        [JsonIgnore]
        Opt<SuperId> IFlatListNode<SuperId>.ParentId => ParentIdentifier.ToOpt();
        #endregion

        /// <summary>
        /// Short tags for ToString. A type without an entry prints its full class name instead.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<Type, string> TypePrefixes = new System.Collections.Generic.Dictionary<Type, string>()
            {
                { typeof(RxTestCase), "TC" },
                { typeof(RxSolution), "SO" },
                { typeof(RxTestSuite), "TS" },
                { typeof(RxSmartFolder), "SF" },
                { typeof(RxProject), "PR" },
                { typeof(RxSetup), "SU" },
                { typeof(RxRecordingModule), "RM" },
                { typeof(RxTeardown), "TD" },
                { typeof(RxTestRun), "TR" },
                { typeof(RxCodeModule), "CM" },
                { typeof(RxModuleGroup), "MG" },
            };


        /// <summary>
        /// Example: a suite named Smoke gives "{TS1a2b: 'Smoke'} -&gt; 9f3c", using the first four
        /// characters of each item id.
        /// </summary>
        public override string ToString()
            => "{" + GetTypePrefix() + StudioIdentifier.ShortId + ": '" + Name + "'} -> " + ParentIdentifier.ShortId;

        /// <summary>
        /// Hash and Equals both use name, studio id and parent id.
        /// </summary>
        public override int GetHashCode()
            => HashHelper.HashCode(Name, StudioIdentifier, ParentIdentifier);

        /// <summary>
        /// The runtime type is not compared, so nodes of different types with equal name and ids
        /// are Equal. IdentityEqual is the check that considers type.
        /// </summary>
        public override bool Equals(object obj) => obj is RxBaseType type && type.Name == Name &&
            type.StudioIdentifier == StudioIdentifier && type.ParentIdentifier == ParentIdentifier;

        /// <summary>
        /// Determines if this node is the same node as the specified type. If the studio id is the same and the type is the same, the nodes are equal.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <remarks>The parent and name will not be considered in this operation.</remarks>
        public bool IdentityEqual(RxBaseType type) => StudioIdentifier == type.StudioIdentifier && GetType() == type.GetType();

        /// <summary>
        /// Each subclass decides which child types it accepts; the shown ones cast and throw
        /// InvalidCastException on a wrong kind.
        /// </summary>
        void TreeOperationExtensions.IAddChild<RxBaseType>.AddChild(RxBaseType child) => AddChildImpl(child);

        IEnumerable<RxBaseType> TreeOperationExtensions.IGetChildren<RxBaseType>.GetChildren() => GetChildrenImpl();

        /// <summary>
        /// Copies references, so the clone shares the StudioData and TestRailData objects with the
        /// source. Returns the target so Clone can end in one expression.
        /// </summary>
        protected RxBaseType CloneBaseTypeFieldsTo(RxBaseType target)
        {
            target.Name = Name;
            target.ParentIdentifier = ParentIdentifier;
            target.StudioIdentifier = StudioIdentifier;
            target.StudioData = StudioData;
            target.TestRailData = TestRailData;
            return target;
        }

        private string GetTypePrefix()
        {
            if (!TypePrefixes.TryGetValue(GetType(), out string prefix))
            {
                // For example, a plain RxTestSuiteItem has no entry and prints its full type name.
                return GetType().Name;
            }
            return prefix;
        }
    }
}
