namespace Ranorex.Core.Data {
	using System;
	using Ranorex.Core.Testing;
	using Ranorex.Libs;

	/// <summary>
	/// A subclass of DataBindingInfoBase dealing with the binding info for test case parameters 
	/// </summary>
	public class ParameterDataBindingInfo : DataBindingInfoBase {
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">the parameter name</param>
		/// <param name="ownerGuid">the guid of the parameter owner</param>
		/// <param name="currentTestCaseNode">the test case node the binding is used in</param>
		public ParameterDataBindingInfo(string name, CaseInsensitiveString ownerGuid, TestCaseNode currentTestCaseNode)
			: this(name, ownerGuid, (ITestContainerInternal)currentTestCaseNode) {
		}

		internal ParameterDataBindingInfo(string name, CaseInsensitiveString ownerGuid, ITestContainerInternal currentTestCaseNode)
			: base(name, ownerGuid) {
			TestContainer = currentTestCaseNode;
		}

		/// <summary>
		/// returns the full name of the variable
		/// </summary>
		public override string FullName {
			get {
				if (OwnerGuidString != null
					&& OwnerGuidString != Guid.Empty.ToString()
					&& TestContainer != null) {
					if (TestContainer.Id == OwnerGuidString) {
						return Name;
					} else {
						var testCase = GetRelatedTestCase();
						if (testCase != null) {
							return testCase.Name + "." + Name;
						}
					}
				}
				return Name;
			}
		}

		/// <summary>
		/// gets the abstract type of the <see cref="DataBindingInfoBase" />
		/// </summary>
		public override DataBindingType Type {
			get { return DataBindingType.Parameter; }
		}
		/// <summary>
		/// gets/sets the abstract value of the <see cref="DataBindingInfoBase" />
		/// </summary>
		public override string Value {
			get {
				string value = null;
				bool success = false;
				var testCase = GetRelatedTestCase();
				if (testCase != null) {
					success = testCase.DataContext.Parameters.TryGetValue(Name, out value);
				}
				if (!success) {
					throw new InvalidOperationException("Parameter '" + Name + "' does not exist.");
				}
				return value;
			}
			set {
				var testCase = GetRelatedTestCase();
				if (testCase != null) {
					string oldValue;
					if (!testCase.DataContext.Parameters.TryGetValue(Name, out oldValue) || oldValue != value) {
						testCase.DataContext.Parameters[Name] = value ?? string.Empty;
					}
				}
			}
		}
		/// <summary>
		///  gets/sets the masking, this is implemented as a string and not a bool due to optional masking from the <see cref="DataBindingContextInfo" />
		/// </summary>
		public override string Mask {
			get {
				string value = "False";
				bool success = false;
				var testCase = GetRelatedTestCase();
				if (testCase != null) {
					success = testCase.DataContext.ParameterMasks.TryGetValue(Name, out value);
				}
				if (!success) {
					throw new InvalidOperationException("Parameter '" + Name + "' does not exist.");
				}
				return value;
			}
			set {
				var testCase = GetRelatedTestCase();
				if (testCase != null) {
					string oldValue;
					if (!testCase.DataContext.ParameterMasks.TryGetValue(Name, out oldValue) || oldValue != value) {
						testCase.DataContext.ParameterMasks[Name] = value ?? "False";
					}
				}
			}
		}

		/// <summary>
		/// Gets the masked ui value.  This is a special Value property that is only acceptable for UI
		/// flows.
		/// </summary>
		public override string MaskedUIValue {
			get {
				var testCase = GetRelatedTestCase();
				var success = false;
				var masked = "False";
				if (testCase != null) {
					success = testCase.DataContext.ParameterMasks.TryGetValue(Name, out masked);
				}
				if (!success) {
					throw new InvalidOperationException("Parameter '" + Name + "' does not exist.");
				}
				if (masked == "True") {
					return Ranorex.Libs.StringTools2.MaskString(Value);
				} else {
					return Value;
				}
			}
		}

		/// <summary>
		/// gets a user visible string representing the source of the <see cref="DataBindingInfoBase" />
		/// </summary>
		public override string SourceDisplayName {
			get {
				if (OwnerGuidString != null
					&& OwnerGuidString != Guid.Empty.ToString()
					&& TestContainer != null) {
					if (TestContainer.Id == OwnerGuidString) {
						return CoreResources.ParameterDataBindingInfoLocalText;
					}

					foreach (var testCase in TestContainer.Ancestors) {
						if (testCase.Id == OwnerGuidString) {
							return testCase.IsRootTestCase()
								? CoreResources.ParameterDataBindingInfoGlobalText
								: testCase.DisplayName;
						}
					}
				}

				return null;
			}
		}

		internal ITestContainerInternal TestContainer { get; }

		private ITestContainerInternal GetRelatedTestCase() {
			if (TestContainer.Id == OwnerGuidString) {
				return TestContainer;
			} else {
				foreach (var testCase in TestContainer.Ancestors) {
					if (testCase.Id == OwnerGuidString) {
						return testCase;
					}
				}
			}
			throw new InvalidOperationException("No TestCaseNode found for this ParameterDataBindingInfo.");
		}
	}
}
