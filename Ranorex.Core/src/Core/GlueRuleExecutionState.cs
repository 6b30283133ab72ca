using System;
using System.Collections.Generic;

using Ranorex.Core.Repository;

namespace Ranorex.Core
{
    /// <summary>
    /// Provides access to certain aspects of the <see cref="LineageGlueRule"/> execution for
    /// the given target element.
    /// </summary>
    public interface GlueRuleExecutionState
    {
        /// <summary>
        /// Gets the <see cref="LineageGlueRule.Action"/> that triggered situation.
        /// </summary>
        LineageGlueRule.Action Action { get; }

        /// <summary>
        /// Gets the bucket store for the current situation.
        /// The bucket contains the elements that are about to be bucketized.
        /// </summary>
        IList<Element> Bucket { get; }
        
        /// <summary>
        /// Gets the source <see cref="IElement"/> for which the glue rules are about to be bucketized.
        /// </summary>
        IElement SourceElement { get; }

        /// <summary>
        /// Gets the <see cref="FlavorElement"/> representation of the source <see cref="IElement"/>.
        /// </summary>
        FlavorElement SourceFlavorElement { get; }

        /// <summary>
        /// Adds an <see cref="Element"/> to the end of <see cref="Bucket"/>.
        /// </summary>
        /// <param name="flavorElement">
        /// The <see cref="FlavorElement"/> to be represented by the added <see cref="Element"/>.
        /// </param>
        void AddElement(FlavorElement flavorElement);
        
        /// <summary>
        /// Adds an <see cref="Element"/> to the end of <see cref="Bucket"/>.
        /// </summary>
        /// <param name="flavorElement">
        /// The <see cref="FlavorElement"/> to be represented by the added <see cref="Element"/>.
        /// </param>
        /// <param name="element">
        /// The <see cref="Element"/> added to <see cref="Bucket"/>.
        /// </param>
        void AddElement(FlavorElement flavorElement, out Element element);

        /// <summary>
        /// Inserts an <see cref="Element"/> to <see cref="Bucket"/> at the specified position.
        /// </summary>
        /// <param name="index">
        /// The zero-based index in <see cref="Bucket"/> where the <see cref="Element"/> should be inserted.
        /// </param>
        /// <param name="flavorElement">
        /// The <see cref="FlavorElement"/> to be represented by the inserted <see cref="Element"/>.
        /// </param>
        void InsertElement(int index, FlavorElement flavorElement);

        /// <summary>
        /// Inserts an <see cref="Element"/> to <see cref="Bucket"/> at the specified position.
        /// </summary>
        /// <param name="index">
        /// The zero-based index in <see cref="Bucket"/> where the <see cref="Element"/> should be inserted.
        /// </param>
        /// <param name="flavorElement">
        /// The <see cref="FlavorElement"/> to be represented by the inserted <see cref="Element"/>.
        /// </param>
        /// <param name="element">
        /// The <see cref="Element"/> inserted to <see cref="Bucket"/>.
        /// </param>
        void InsertElement(int index, FlavorElement flavorElement, out Element element);

        /// <summary>
        /// Skips all glue rules for the current situation.
        /// </summary>
        void SkipAll();

        /// <summary>
        /// Skips execution of any glue rule for a given output flavor for the current situation.
        /// </summary>
        /// <param name="flavorName">The name of the flavor, will be matched case sensitively.</param>
        void SkipOutputFlavor(string flavorName);

        /// <summary>
        /// Skips execution of the given rule for the current situation.
        /// </summary>
        /// <param name="ruleName">The full name of the glue rule, will be matched case sensitively.</param>
        void SkipRule(string ruleName);
    }
}
