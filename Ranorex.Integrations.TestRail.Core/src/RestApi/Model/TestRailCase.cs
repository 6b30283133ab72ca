/*
 * Models a TestRail test case inside the suite tree and converts it to the REST payload, to a new
 * Ranorex test case and to its web page address. The automation flag is kept as the serialized
 * text Automation, which IsAutomated reads and writes. The Id property narrows the base identifier
 * to a case id. Clone and CreateCopy build new instances from the same values; CreateCopy leaves
 * out children and parent.
 */
namespace Ranorex.Integrations.TestRail.Core.RestApi.Model
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;

	using Contracts.Integrations.Studio.Types;

	using JsonIgnoreAttribute = Newtonsoft.Json.JsonIgnoreAttribute;
	using JsonPropertyAttribute = Newtonsoft.Json.JsonPropertyAttribute;
	using DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling;
	using StringComparison = System.StringComparison;

	#region auto generated types

	/// <summary>
	/// A TestRail REST API type. This is a test item that can be performed by a user.
	/// </summary>
	internal sealed class TestRailCase : TestRailTestSuiteItem
	{
		#region private constant fields

		/// <summary>
		/// Automation text meaning automated. It is compared ignoring case, so "Ranorex" also
		/// counts.
		/// </summary>
		private const string RanorexAutomation = @"ranorex";

		private const string NoAutomation = @"none";

		/// <summary>
		/// {0} is the base Uri text and {1} the numeric case id.
		/// </summary>
		private const string uriFormat = "{0}/index.php?/cases/view/{1}";

		#endregion

		#region properties

		/// <summary>
		/// API defined property.
		/// Content of the test case.
		/// Only needed for uploading external automated results from Ranorex into TestRail.
		/// </summary>
		[JsonIgnore]
		public string Content { get; set; }

		[JsonIgnore]
		public new TestRailCaseId Id
		{
			// Throws InvalidCastException when the stored base id is of another kind, such as a
			// section id.
			get
			{
				return base.Id.ToTestRailCaseId();
			}
			set
			{
				base.Id = value;
			}
		}

		[JsonIgnore]
		public override bool IsAutomated
		{
			get
			{
				return Automation.Equals(
					TestRailCase.RanorexAutomation,
					StringComparison.OrdinalIgnoreCase);
			}
			set
			{
				Automation = value ? TestRailCase.RanorexAutomation : TestRailCase.NoAutomation;
			}
		}

		/// <summary>
		/// With IgnoreAndPopulate, JSON without an Automation entry yields "ranorex", so such a
		/// case reads as automated. A value equal to "ranorex" is left out when writing. A case
		/// built in code starts as "none".
		/// </summary>
		[DefaultValue(TestRailCase.RanorexAutomation)]
		[JsonProperty(PropertyName = @"Automation", Order = 20, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
		private string Automation { get; set; } = TestRailCase.NoAutomation;

		#endregion

		#region methods

		public Case ToNativeTrCase(int templateId, int caseTypeId)
		{
			return new Case
			{
				Title = Name,
				Custom_steps = Content,
				Custom_automation_type = IsAutomated ? 1 : 0,
				Template_id = templateId,
				Type_id = caseTypeId
			};
		}

		public override RxBaseType ToNewRxItem()
		{
			return new RxTestCase { Name = Name, StudioIdentifier = SuperId.NewId() };
		}

		public Uri GetUri(Uri baseUri)
		{
			// For case id 42 the result ends in "/index.php?/cases/view/42".
			return new Uri(string.Format(TestRailCase.uriFormat, baseUri, Id.Value));
		}

		public override TestRailItem Clone()
		{
			return new TestRailCase
			{
				ChildItems = ChildItems,
				IsAutomated = IsAutomated,
				Content = Content,
				Id = Id,
				Name = Name,
				ParentId = ParentId
			};
		}

		/// <summary>
		/// Unlike Clone, the copy has no ChildItems and no ParentId.
		/// </summary>
		internal TestRailCase CreateCopy()
		{
			return new TestRailCase { Content = Content, Name = Name, Id = Id, IsAutomated = IsAutomated };
		}

		protected override IEnumerable<TestRailItem> GetChildrenImpl()
		{
			return ChildItems;
		}

		#endregion
	}

	#endregion
}
