/*
 * Base class of the TestRail suite tree nodes. Each node carries an id, a parent id and a name,
 * serialized first as Id, Pid and Name in that order. The explicit IFlatListNode members expose
 * the ids for flat-list handling. IGetChildren routes child lookup to each subclass's
 * GetChildrenImpl.
 */
namespace Ranorex.Integrations.TestRail.Core.RestApi.Model
{
	using System.Collections.Generic;

	using Ranorex.Common.Extensions;
	using Ranorex.Common.Types;
	using Ranorex.Contracts.Integrations.Studio.Types;

	using JsonIgnoreAttribute = Newtonsoft.Json.JsonIgnoreAttribute;
	using JsonPropertyAttribute = Newtonsoft.Json.JsonPropertyAttribute;

	/// <summary>
	/// A TestRail REST API type. Can be <see cref="TestRailSuite"/>, <see cref="TestRailSection"/>
	/// or <see cref="TestRailCase"/>.
	/// </summary>
	internal abstract class TestRailItem : IFlatListNode<TestRailId>, TreeOperationExtensions.IGetChildren<TestRailItem>
	{
		#region properties

		[JsonProperty(PropertyName = @"Id", Order = 0)]
		public TestRailId Id { get; set; }

		[JsonProperty(PropertyName = @"Pid", Order = 1)]
		public TestRailId ParentId { get; set; }

		[JsonProperty(PropertyName = @"Name", Order = 2)]
		public string Name { get; set; }

		/// <summary>
		/// Default for subclasses that do not override it; TestRailCase overrides it with its
		/// Automation text.
		/// </summary>
		[JsonIgnore]
		public virtual bool IsAutomated { get; set; } = true;

		#endregion

		#region private properties

		[JsonIgnore]
		TestRailId IFlatListNode<TestRailId>.Id => Id;

		/// <summary>
		/// The parent id is wrapped as an Opt for flat-list handling.
		/// </summary>
		[JsonIgnore]
		Opt<TestRailId> IFlatListNode<TestRailId>.ParentId => ParentId.ToOpt();

		#endregion

		#region methods

		public abstract RxBaseType ToNewRxItem();

		public abstract TestRailItem Clone();

		public override string ToString()
		{
			// A case "C42" named Login under section "G7" prints as {C42: 'Login'} -> G7.
			return $"{{{Id}: '{Name}'}} -> {ParentId}";
		}

		#endregion

		#region code from TreeOperationExtensions.IGetChildren<TestRailItem>

		IEnumerable<TestRailItem> TreeOperationExtensions.IGetChildren<TestRailItem>.GetChildren()
		{
			return GetChildrenImpl();
		}

		protected abstract IEnumerable<TestRailItem> GetChildrenImpl();

		#endregion
	}
}
