using System;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Core.Variables
{
   internal abstract class Variable
   {

      /// <summary>
      /// Gets the name of the variable.
      /// </summary>
      public CIName Name { get; }

      private readonly Func<object?> getValue;
      private readonly string descriptionFormat;

      /// <summary>
      /// Gets a proper formatted(!) description of the variables value.
      /// </summary>
      public string Description => string.Format(descriptionFormat, GetValue());

      /// <summary>
      /// Gets the category or prefix for use when creating an aggregated variable set.
      /// For example variables from the Ranorex category would appear as
      /// $(Ranorex.Var1) and $(Ranorex.Var2).
      /// </summary>
      public Name Category { get; }


      /// <summary>
      /// Gets the variables value. This method might show side effects, e.g. when the date and time
      /// of the last test run is stored.
      /// May be {null} for some variables.
      /// </summary>
      /// <returns></returns>
      public object? GetValue() => getValue();


      /// <summary>
      /// Gets the variable, the way it should be used in the content, and as the constructor expects it.
      /// </summary>
      public string VariableString => $"$({Name})";


      protected Variable(Name category, CIName name, Func<object?> getValue,
         string descriptionFormat = "{0}")
      {
          this.Category = category.CheckNotNull(nameof(category));
          this.Name = name.CheckNotNull(nameof(name));
          this.getValue = getValue.CheckNotNull(nameof(getValue));
          this.descriptionFormat = descriptionFormat.CheckNotNull(nameof(descriptionFormat));
      }

   }

}
