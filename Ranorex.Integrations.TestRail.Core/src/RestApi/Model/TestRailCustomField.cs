/*
 * Describes TestRail custom fields of cases and results, with one subclass per field kind that
 * supplies a placeholder DefaultValue. Each subclass builds itself through the shared generic
 * FromNativeField, which copies the name, system name, flags and configured default from a
 * TestRail field definition and its config. The user, milestone and date kinds then also set
 * DefaultValue from an extra argument passed by the caller. Kinds that only inherit, such as
 * dropdown, checkbox and text, reuse the parent kind's placeholder unchanged.
 */
namespace Ranorex.Integrations.TestRail.Core.RestApi.Model
{
	using System;
	using Common.Types;
	using Core.Extensions;

	using JsonIgnoreAttribute = Newtonsoft.Json.JsonIgnoreAttribute;

	internal abstract class TestRailCustomField
	{
		#region properties

		/// <summary>
		/// Display name of the field.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// System name of the field.
		/// </summary>
		public string SystemName { get; set; }

		/// <summary>
		/// Defines the value of this custom field in the result or case.
		/// This is an overlay to the <see cref="DefaultValue"/> property.
		/// </summary>
		public object Value { get; set; }

		[JsonIgnore]
		public virtual object DefaultValue { get; protected set; }

		[JsonIgnore]
		public bool IsGlobal { get; set; }

		[JsonIgnore]
		public bool IsRequired { get; set; }

		[JsonIgnore]
		public bool IsActive { get; set; }

		#endregion

		#region private static methods

		/// <summary>
		/// Value starts as the config's default when it has one, otherwise null; DefaultValue is
		/// left to the subclass. The new() constraint lets every subclass reuse this through its
		/// parameterless constructor.
		/// </summary>
		protected static T FromNativeField<T>(FieldDefinition trFieldDefinition, FieldDefinitionConfig config)
			where T : TestRailCustomField, new()
		{
			var defaultValue = config.GetDefaultValue();

			var field = new T
			{
				Name = trFieldDefinition.Name,
				SystemName = trFieldDefinition.System_name,
				Value = defaultValue.HasValue ? defaultValue.Value : null,
				IsActive = trFieldDefinition.IsActive(),
				IsRequired = config.IsRequired(),
				IsGlobal = trFieldDefinition.IsGlobal()
			};

			return field;
		}

		#endregion
	}

	/// <summary>
	/// Holds a project id, a value and a required flag for one field setting.
	/// </summary>
	internal class TestRailFieldConfig
	{
		public int ProjectId { get; set; }

		public Object Value { get; set; }

		public bool IsRequired { get; set; }
	}

	internal class TestRailCustomStringField : TestRailCustomField
	{
		public static TestRailCustomStringField FromNativeField(FieldDefinition trFieldDefinition, FieldDefinitionConfig config)
		{
			return FromNativeField<TestRailCustomStringField>(trFieldDefinition, config);
		}

		public override object DefaultValue
		{
			get
			{
				// Placeholder shared by text fields through inheritance; date fields replace it
				// with their own settable value.
				return @"<FillOutHere>";
			}
		}
	}

	internal class TestRailCustomIntField : TestRailCustomField
	{
		public static TestRailCustomIntField FromNativeField(FieldDefinition trFieldDefinition, FieldDefinitionConfig config)
		{
			return FromNativeField<TestRailCustomIntField>(trFieldDefinition, config);
		}

		public override object DefaultValue
		{
			get
			{
				// Numeric default, inherited unchanged by dropdown and checkbox fields.
				return 0;
			}
		}
	}

	internal class TestRailCustomDropdownField : TestRailCustomIntField
	{
		public static TestRailCustomDropdownField FromNativeField(FieldDefinition trFieldDefinition, FieldDefinitionConfig config)
		{
			return FromNativeField<TestRailCustomDropdownField>(trFieldDefinition, config);
		}
	}

	internal class TestRailCustomTextField : TestRailCustomStringField
	{
		public static TestRailCustomTextField FromNativeField(FieldDefinition trFieldDefinition, FieldDefinitionConfig config)
		{
			return FromNativeField<TestRailCustomTextField>(trFieldDefinition, config);
		}
	}

	internal class TestRailCustomUrlField : TestRailCustomStringField
	{
		public static TestRailCustomUrlField FromNativeField(FieldDefinition trFieldDefinition, FieldDefinitionConfig config)
		{
			return FromNativeField<TestRailCustomUrlField>(trFieldDefinition, config);
		}

		public override object DefaultValue
		{
			get
			{
				return @"http://www.vendor.example";
			}
		}
	}

	internal class TestRailCustomUserField : TestRailCustomIntField
	{
		public new static TestRailCustomUserField FromNativeField(FieldDefinition trFieldDefinition, FieldDefinitionConfig config, Opt<int> defaultUserId)
		{
			var customUserField = FromNativeField<TestRailCustomUserField>(trFieldDefinition, config);
			// DefaultValue becomes null when the Opt is empty.
			customUserField.DefaultValue = defaultUserId.HasValue ? defaultUserId.Value : (object)null;

			return customUserField;
		}

		/// <summary>
		/// Redeclared as a settable auto-property so FromNativeField can store the per-call
		/// default, unlike the fixed getters of the other kinds.
		/// </summary>
		public override object DefaultValue { get; protected set; }
	}

	internal class TestRailCustomMilestoneField : TestRailCustomIntField
	{
		public new static TestRailCustomMilestoneField FromNativeField(
			FieldDefinition trFieldDefinition,
			FieldDefinitionConfig config,
			Opt<int> defaultMilestoneId)
		{
			var customMilestoneField = FromNativeField<TestRailCustomMilestoneField>(trFieldDefinition, config);
			// Same pattern as the user field: the milestone id, or null when the Opt is empty.
			customMilestoneField.DefaultValue = defaultMilestoneId.HasValue ? defaultMilestoneId.Value : (object)null;

			return customMilestoneField;
		}

		public override object DefaultValue { get; protected set; }
	}

	internal class TestRailCustomCheckboxField : TestRailCustomIntField
	{
		public static TestRailCustomCheckboxField FromNativeField(FieldDefinition trFieldDefinition, FieldDefinitionConfig config)
		{
			return FromNativeField<TestRailCustomCheckboxField>(trFieldDefinition, config);
		}
	}

	internal class TestRailCustomDateField : TestRailCustomStringField
	{
		private const string TestRailDateFormat = "dd.MM.yyyy";

		public new static TestRailCustomDateField FromNativeField(FieldDefinition trFieldDefinition, FieldDefinitionConfig config, DateTime defaultDate)
		{
			var customDateField = FromNativeField<TestRailCustomDateField>(trFieldDefinition, config);
			// Day, month and four-digit year separated by dots. The dots are literal in a custom
			// format string, so the current culture does not change them.
			customDateField.DefaultValue = defaultDate.ToString(TestRailCustomDateField.TestRailDateFormat);

			return customDateField;
		}

		public override object DefaultValue { get; protected set; }
	}

	internal class TestRailCustomStepsField : TestRailCustomField
	{
		public static TestRailCustomStepsField FromNativeField(FieldDefinition trFieldDefinition, FieldDefinitionConfig config)
		{
			return FromNativeField<TestRailCustomStepsField>(trFieldDefinition, config);
		}

		public override object DefaultValue
		{
			get
			{
				// A single step whose content and expected text are placeholders.
				return new object[]
				{
					new { content = @"<FillOutHere>", expected = @"<FillOutHere>" }
				};
			}
		}
	}

	internal class TestRailCustomStepResultsField : TestRailCustomStepsField
	{
		/// <summary>
		/// Returns the step results field type, so the result carries the step results default with
		/// the actual text and the status ID.
		/// </summary>
		public new static TestRailCustomStepsField FromNativeField(FieldDefinition trFieldDefinition, FieldDefinitionConfig config)
		{
			// The declared return type is the steps base type, but the instance is the step
			// results subclass, so its DefaultValue carries the extra fields.
			return FromNativeField<TestRailCustomStepResultsField>(trFieldDefinition, config);
		}

		public override object DefaultValue
		{
			get
			{
				// Extends the step shape with an actual text and a status id.
				return new object[]
				{
					new
					{
						content = @"<FillOutHere>",
						expected = @"<FillOutHere>",
						actual = @"<FillOutHere>",
						status_id = 3
					}
				};
			}
		}
	}

	internal class TestRailCustomMultiselectField : TestRailCustomField
	{
		public static TestRailCustomMultiselectField FromNativeField(FieldDefinition trFieldDefinition, FieldDefinitionConfig config)
		{
			return FromNativeField<TestRailCustomMultiselectField>(trFieldDefinition, config);
		}

		public override object DefaultValue
		{
			get
			{
				// A one-element selection list holding 0.
				return new object[] { 0 };
			}
		}
	}
}
