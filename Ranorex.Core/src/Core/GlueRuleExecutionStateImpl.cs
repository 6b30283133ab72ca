namespace Ranorex.Core
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Ranorex.Libs;

	/// <summary>
	/// Default implementation of <see cref="GlueRuleExecutionState"/>. This
	/// class is not thread safe.
	/// </summary>
	internal sealed class GlueRuleExecutionStateImpl : GlueRuleExecutionState
	{
		readonly Element parentElement;
		IDictionary<string, object> skippedRules;
		IDictionary<string, object> skippedFlavors;
		bool skipAllFlag;

		/// <summary>
		/// This constructor is called only once per generate.
		/// </summary>
		/// <param name="parentElement">
		/// The element to use as parent for elements in the generated lineage.
		/// </param>
		/// <param name="action">
		/// The inital bucket entry action.
		/// </param>
		internal GlueRuleExecutionStateImpl(
			Element parentElement, LineageGlueRule.Action action)
			: this(null, null, false, (Element)null, action, parentElement, new List<Element>(), new List<Element>())
		{
		}

		/// <summary>
		/// Internal constructor that initializes member fields.
		/// </summary>
		/// <param name="skippedRules">
		/// The rules to skip. Can be <c>null</c>.
		/// </param>
		/// <param name="skippedFlavors">
		/// The flavors to skip. Can be <c>null</c>.
		/// </param>
		/// <param name="skipAllFlag">
		/// Flag for skipping all rule lookups.
		/// </param>
		/// <param name="sourceElement">
		/// The element to use as source element for the current rule lookup.
		/// </param>
		/// <param name="action">
		/// The inital bucket entry action.
		/// </param>
		/// <param name="parentElement">
		/// The parent element to use for elements in the generated lineage.
		/// </param>
		/// <param name="recentlyInsertedElements">
		/// The recently inserted elements.
		/// </param>
		/// <param name="bucket">
		/// The bucket to use for modifications.
		/// </param>
		GlueRuleExecutionStateImpl(
			IDictionary<string, object> skippedRules,
			IDictionary<string, object> skippedFlavors,
			bool skipAllFlag,
			Element sourceElement,
			LineageGlueRule.Action action,
			Element parentElement,
			IList<Element> recentlyInsertedElements,
			List<Element> bucket)
		{
			this.skippedRules = skippedRules;
			this.skippedFlavors = skippedFlavors;
			this.skipAllFlag = skipAllFlag;
			this.SourceElement = sourceElement;
			this.Action = action;
			this.parentElement = parentElement;
			this.RecentlyInsertedElements = recentlyInsertedElements;
			this.InternalBucket = bucket;
			this.Bucket = new ReadOnlyListWrapper<Element>(this.InternalBucket);
		}

		/// <summary>
		/// Returns a read-only collection representation of the bucket in which
		/// the generated lineage loads its elements.
		/// </summary>
		public IList<Element> Bucket { get; }

		/// <summary>
		/// Gets the initial bucket entry action.
		/// </summary>
		public LineageGlueRule.Action Action { get; }

		/// <summary>
		/// Gets the element to use as source element for the current glue rule
		/// execution.
		/// </summary>
		public IElement SourceElement { get; private set; }

		/// <summary>
		/// Gets the flavor element corresponding to <see cref="SourceElement"/>.
		/// </summary>
		public FlavorElement SourceFlavorElement => this.SourceElement.FlavorElement;

		/// <summary>
		/// Tracks elements recently inserted into the <see cref="InternalBucket"/>.
		/// </summary>
		internal IList<Element> RecentlyInsertedElements { get; }

		/// <summary>
		/// Gets the bucket.
		/// </summary>
		internal List<Element> InternalBucket { get; }

		/// <summary>
		/// Marks the given rule to be skipped in all future rule executions.
		/// </summary>
		/// <param name="ruleName">
		/// The display name of the rule to be skipped.
		/// </param>
		/// <exception cref="System.ArgumentNullException">
		/// The <paramref name="ruleName"/> parameter cannot be <c>null</c> or an
		/// empty string.
		/// </exception>
		public void SkipRule(string ruleName)
		{
			if (string.IsNullOrEmpty(ruleName))
				throw new ArgumentNullException(nameof(ruleName));
			if (this.skippedRules == null)
				this.skippedRules = new SortedList<string, object>();
			this.skippedRules[ruleName] = null;
		}

		/// <summary>
		/// Marks the given flavor to be skipped in all future rule executions.
		/// </summary>
		/// <param name="flavorName">
		/// The display name of the flavor to be skipped as output flavor.
		/// </param>
		/// <exception cref="System.ArgumentNullException">
		/// The <paramref name="flavorName"/> parameter cannot be <c>null</c> or
		/// an empty string.
		/// </exception>
		public void SkipOutputFlavor(string flavorName)
		{
			if (string.IsNullOrEmpty(flavorName))
				throw new ArgumentNullException(nameof(flavorName));
			if (this.skippedFlavors == null)
				this.skippedFlavors = new SortedList<string, object>();
			this.skippedFlavors[flavorName] = null;
		}

		/// <summary>
		/// Marks all rules to be skipped in all future rule executions.
		/// </summary>
		public void SkipAll()
		{
			this.skipAllFlag = true;
		}

		/// <summary>
		/// Convenience overload.
		/// </summary>
		/// <seealso cref="AddElement(FlavorElement,out Element)"/>
		public void AddElement(FlavorElement flavorElement)
		{
			this.AddElement(flavorElement, out _);
		}

		/// <summary>
		/// Creates an element corresponding to the given flavor element and
		/// adds it to the end of the bucket's list of elements.
		/// </summary>
		/// <param name="flavorElement">
		/// The flavor element to use to create the element that is added to
		/// the bucket. <see cref="Element.FlavorElement"/>is initialized with
		/// this flavor element as well as the <see cref="Element.Original"/>
		/// reference of the created element. Can be <c>null</c> only if
		/// is not <see cref="LineageGlueRule.Action.Create"/>.
		/// </param>
		/// <param name="element">
		/// Out parameter holding the element created from the passed flavor
		/// element. The created element is added to the end of the bucket. Can
		/// be <c>null</c> only if <paramref name="flavorElement"/> is
		/// <c>null</c>.
		/// </param>
		public void AddElement(FlavorElement flavorElement, out Element element)
		{
			this.InsertElement(this.InternalBucket.Count, flavorElement, out element);
		}

		/// <summary>
		/// Convenience overload.
		/// </summary>
		/// <seealso cref="InsertElement(int,FlavorElement,out Element)"/>
		public void InsertElement(int index, FlavorElement flavorElement)
		{
			this.InsertElement(index, flavorElement, out _);
		}

		/// <summary>
		/// Creates an element corresponding to the given flavor element and
		/// inserts it at the given index in the buckets list of elements.
		/// </summary>
		/// <param name="index">
		/// The index in the bucket's elements list to insert the element into.
		/// </param>
		/// <param name="flavorElement">
		/// The flavor element to use to create the element that is added to
		/// the bucket. <see cref="Element.FlavorElement"/> is initialized with
		/// this flavor element as well as the <see cref="Element.Original"/>
		/// reference of the created element. Can be <c>null</c> only if
		/// <paramref name="flavorElement"/> is not
		/// <see cref="LineageGlueRule.Action.Create"/>.
		/// </param>
		/// <param name="element">
		/// Out parameter holding the element created from the passed flavor
		/// element. The created element is added to the end of the bucket. Can
		/// be <c>null</c> only if flavoElement is <c>null</c>.
		/// </param>
		public void InsertElement(int index, FlavorElement flavorElement, out Element element)
		{
			element = null;
			if (flavorElement != null)
			{
				element = flavorElement.CreateElement(this.parentElement);

				// copy all limitiations to created element
				if (Action == LineageGlueRule.Action.Replace)
				{
					foreach (var limitation in SourceElement.Limitations)
					{
						element.Limitations.Add(limitation);
					}
				}
			}
			else if (Action != LineageGlueRule.Action.Replace)
			{
				throw new ArgumentNullException(nameof(flavorElement));
			}

			this.InternalBucket.Insert(index, element);
			this.RecentlyInsertedElements.Add(element);
		}

		/// <summary>
		/// Creates a copy according to the given <paramref name="options"/>.
		/// </summary>
		internal static GlueRuleExecutionStateImpl Copy(
			GlueRuleExecutionStateImpl value, GlueRuleCopyOptions options)
		{
			var skippedRules = value.skippedRules;
			var skippedFlavors = value.skippedFlavors;
			var skipAll = value.skipAllFlag;
			var sourceElement = (Element)value.SourceElement;
			var action = value.Action;
			var parentElement = value.parentElement;
			var newRecentlyInsertedElements = ((options & GlueRuleCopyOptions.NewRecentlyInserted) != 0) ? (IList<Element>)new List<Element>() : value.RecentlyInsertedElements;
			return new GlueRuleExecutionStateImpl(
				skippedRules, skippedFlavors, skipAll, sourceElement, action, parentElement, newRecentlyInsertedElements,
				((options & GlueRuleCopyOptions.NewBucket) != 0) ? new List<Element>() : value.InternalBucket);
		}

		/// <summary>
		/// Sets a new source element.
		/// </summary>
		internal void SetSourceElement(Element element)
		{
			this.SourceElement = element;
		}

		/// <summary>
		/// Checks if the given glue rule was marked as to be skipped.
		/// </summary>
		internal bool IsSkipped(LineageGlueRule rule)
		{
			if (this.skipAllFlag)
				return true;
			if (this.skippedRules != null && this.skippedRules.ContainsKey(rule.Name))
				return true;
			return this.skippedFlavors != null && this.skippedFlavors.ContainsKey(rule.OutputFlavor.Name);
		}
	}
}
