/*
 * Holds variables in a stack of named contexts and resolves each name to the most recently pushed
 * context that defines it. The constructor pushes the User, Environment (process environment
 * variables), Machine and Ranorex contexts in that order. Each activity start pushes an Activity
 * context tagged with its sender, and the activity's end pops back to that context. CreateContext
 * pushes further contexts that remove themselves on Dispose. Snapshots run every getter and keep
 * one value per case-insensitive name, walking from the oldest context to the newest.
 */
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ranorex.Core.Variables
{
    using DateTime = System.DateTime;
   internal sealed class VariableService : IVariableService
   {
      private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

      /// <summary>
      /// Pushed first, so a user variable is hidden by any later context with the same name, for
      /// example UserName from the Machine context.
      /// </summary>
      public VariableContext UserContext { get; }
      /// <summary>
      /// Enumerating a Stack yields the newest context first. Callers reverse it so that later
      /// contexts overwrite earlier ones.
      /// </summary>
      private readonly Stack<VariableContext> allContexts = new Stack<VariableContext>();
      /// <summary>
      /// Kept so GetVariables can leave the environment-variable context out.
      /// </summary>
      private readonly VariableContext envVarContext;

      #region Construction

      public VariableService(IActivityStack activityStack)
      {
         activityStack.CheckNotNull(nameof(activityStack));

         UserContext = new VariableContext(this, new Name("User"));
         allContexts.Push(UserContext);
         allContexts.Push(envVarContext = SetupEnvironmentVarContext());
         allContexts.Push(SetupEnvironmentContext());
         allContexts.Push(SetupRanorexContext());
         activityStack.BeginActivity += HandleActivityBegin;
         activityStack.EndActivity += HandleActivityEnd;
      }

      private VariableContext SetupRanorexContext()
      {
         var context = new VariableContext(this, new Name("Ranorex"));

         // Getters run again on every snapshot, so these values follow the current activity and
         // clock.
         context.AddWithGetter(WellKnownVariables.TestCaseTag, () => $"RXTC_{GetCurrentTestCaseId()}",
            "A special tag Ranorex uses to find test cases in external systems: {0}");

         context.AddWithGetter(WellKnownVariables.TestCaseName, () =>
         {
            var current = ActivityStack.Current as ITestContainerActivity;
            return current?.TestContainer.Name ?? "NO_TEST_CASE_RUNNING";
         }, "Name of the currently running test case: {0}");

         context.AddWithGetter(WellKnownVariables.TestCaseId, () => GetCurrentTestCaseId(),
            "Id of the current test case: {0}");

         context.AddWithGetter(new CIName("Now"), () => DateTime.Now,
            "Current system time: {0}");

         context.AddWithGetter(new CIName("UtcNow"), () => DateTime.UtcNow,
            "Current system time (UTC): {0}");

         // Runs once during setup. Any exception is logged, and the resource text is stored as the
         // value instead of a path.
         static string? TryGetAsmPath()
         {
            try
            {
               return Assembly.GetEntryAssembly().Location;
            }
            catch (Exception ex)
            {
               logger.Error(ex, "Failed to initialize $(ExecutingAsmLocation) variable.");
               return CoreResources.ExecutingAsmLocationNotAvailable;
            }
         }

         // The value cannot be evaluated inline as we don't want evaluating the value to fail with an exception when its being accessed.
         context.AddWithValue(
            new CIName("ExecutingAsmLocation"), 
            TryGetAsmPath(),
            "Absolute file path of the executing assembly.");

         // Placeholder entry documenting the use of environment variables.

         context.AddWithValue(new CIName("<ENV_VAR_NAME>"), null,
            "You can use system environment variables by inserting them as $(ENV_VAR_NAME)");

         // Fixed when the service is built. While an activity runs, the newer Activity context's
         // own ActivityStart wins.
         context.AddWithValue(new CIName("ActivityStart"), DateTime.UtcNow, 
            "The time of the activity: {0}");

         return context;
      }

      private VariableContext SetupEnvironmentContext()
      {
         var context = new VariableContext(this, new Name("Machine"));
         context.AddWithValue(new CIName("MachineName"), Environment.MachineName, "{0}");
         context.AddWithValue(new CIName("Is64BitOperatingSystem"), 
            Environment.Is64BitOperatingSystem, "{0}");
         context.AddWithValue(new CIName("Is64BitProcess"), Environment.Is64BitProcess, "{0}");
         context.AddWithValue(new CIName("UserDomainName"), Environment.UserDomainName, "{0}");
         context.AddWithValue(new CIName("UserName"), Environment.UserName, "{0}");
         return context;
      }

      #endregion

      #region Public API

      /// <summary>
      /// The new context sits on top and overrides same-named variables until it is disposed.
      /// Disposing it also removes every context pushed after it.
      /// </summary>
      public IVariableContext CreateContext(Name name)
      {
         var context = new VariableContext(this, name);
         allContexts.Push(context);
         return context;
      }

      public IVariableSnapshot GetSnapshot() =>
         new VariableContext.VariableSnapshot(allContexts.Reverse());

      /// <summary>
      /// Returns the definitions rather than their values, so no getter runs. It keeps the newest
      /// definition per name and leaves environment variables out.
      /// </summary>
      public IEnumerable<Variable> GetVariables() =>
         new VariableContext.AggregatedVars(allContexts.Reverse().Except(envVarContext.ToEnumerable())).Variables;


      #endregion

      #region Implementation

      internal static CaseInsensitiveString GetCurrentTestCaseId()
      {
         var current = ActivityStack.Current as ITestContainerActivity;
         // When no test container is running, the empty GUID's text is returned, and TestCaseTag
         // then prefixes it with RXTC_.
         return current?.TestContainer.Id ?? new CaseInsensitiveString(Guid.Empty.ToString());
      }

      private void HandleActivityEnd(object sender, EventArgs e)
      {
         // Tag and sender are compared by reference, so only the context pushed for this sender's
         // begin matches.
         RemoveContext(c => c.Tag == sender);
      }

      /// <summary>
      /// The context is tagged with the sender so HandleActivityEnd can find it later.
      /// </summary>
      private void HandleActivityBegin(object sender, EventArgs e)
      {
         var context = new VariableContext(this, new Name("Activity"), sender);

         // A few variables that aren't derived on-the-fly.
         context.AddWithValue(new CIName("ActivityStart"), DateTime.UtcNow, "{0}");

         allContexts.Push(context);
      }

      private void RemoveContext(VariableContext context)
      {
         RemoveContext(c => c == context);
      }

      /// <summary>
      /// Does nothing when no context matches. Otherwise it pops until the match itself is popped,
      /// so any contexts above it go too. With A and then X pushed last, removing A pops X and then
      /// A.
      /// </summary>
      private void RemoveContext(Func<VariableContext, bool> match)
      {
         if (!allContexts.Any(match))
         {
            return;
         }

         var popped = allContexts.Pop();
         while (!match(popped))
         {
            popped = allContexts.Pop();
         }
      }

      private VariableContext SetupEnvironmentVarContext()
      {
         var context = new VariableContext(this, new Name("Environment"));
         foreach (System.Collections.DictionaryEntry entry in Environment.GetEnvironmentVariables())
         {
            // Names ignore case. The value's text is passed as the description format.
            context.AddWithValue(new CIName(entry.Key.ToString()), entry.Value, entry.Value.ToString());
         }
         return context;
      }

      #endregion


      #region Nested types

      /// <summary>
      /// A named list of variables plus a Tag that identifies it for removal. A context built
      /// without a tag gets a fresh object, which matches nothing but itself.
      /// </summary>
      internal sealed class VariableContext : IVariableContext, IDisposable
      {
         private readonly VariableService owner;
         private readonly List<Variable> variables = new List<Variable>();

         public object Tag { get; }

         /// <summary>
         /// The name of the context providing some variable categorization.
         /// The name is provided as argument in <see cref="IVariableService.CreateContext"/>.
         /// </summary>
         public Name Name { get; }

         public VariableContext(VariableService owner, Name name)
            : this(owner, name, new object())
         {
         }

         public VariableContext(VariableService owner, Name name, object tag)
         {
            Name = name.CheckNotNull(nameof(name));
            Tag = tag.CheckNotNull(nameof(tag));
            this.owner = owner.CheckNotNull(nameof(owner));
         }

         /// <summary>
         /// The value is captured once and returned by a constant getter. One context may hold the
         /// same name twice, and then the later entry wins in snapshots.
         /// </summary>
         public Variable AddWithValue(CIName name, object? value,
            string descriptionFormat = "{0}")
         {
            return AddWithGetter(name, () => value, descriptionFormat);
         }

         public Variable AddWithGetter(CIName name, Func<object?> getValue,
            string descriptionFormat = "{0}")
         {
            var cv = new CtxVariable(this, name, getValue, descriptionFormat);
            variables.Add(cv);
            return cv;
         }

         public void Dispose() => owner.RemoveContext(this);

         /// <summary>
         /// A snapshot of variables and their values.
         /// </summary>
         public sealed class VariableSnapshot : IVariableSnapshot
         {

            /// <summary>
            /// A case-insensitive view on variable names and their values. Do not rely on case when using this
            /// interface! Use the <see cref="AddWithValue"/> and <see cref="AddWithGetter"/> methods
            /// to add variables. Inside each context the names of variables are unique.
            /// </summary>
            public IReadOnlyDictionary<CIName, object?> Vars => vars;

            private readonly Dictionary<CIName, object?> vars =
               new Dictionary<CIName, object?>();

            /// <summary>
            /// Initializes a new snapshot of all variable contexts.
            /// </summary>
            /// <param name="contexts"></param>
            public VariableSnapshot(IEnumerable<VariableContext> contexts)
            {
               // Calls every getter now, so values stay fixed for the snapshot's lifetime. Later
               // contexts overwrite same-named values from earlier ones.
               foreach (var var in contexts.SelectMany(ctx => ctx.variables))
               {
                  this.vars[var.Name] = var.GetValue();
               }
            }

            /// <summary>
            /// Initializes a new snapshot of a single variable context.
            /// </summary>
            /// <param name="context"></param>
            public VariableSnapshot(VariableContext context)
            {
               // Same rule as above, limited to one context's own variables.
               foreach (var var in context.variables)
               {
                  this.vars[var.Name] = var.GetValue();
               }
            }
         }

         public sealed class AggregatedVars
         {
            public IEnumerable<Variable> Variables => vars.Values;

            private readonly Dictionary<CIName, Variable> vars =
               new Dictionary<CIName, Variable>();

            /// <summary>
            /// Uses the same last-wins order as snapshots but stores the definitions, so no getter
            /// runs.
            /// </summary>
            public AggregatedVars(IEnumerable<VariableContext> contexts)
            {
               foreach (var var in contexts.SelectMany(ctx => ctx.variables))
               {
                  // Update the existing variable definition if necessary.
                  this.vars[var.Name] = var;
               }
            }
         }

         private sealed class CtxVariable : Variable
         {
            /// <summary>
            /// The category is the owning context's name, for example Ranorex or Activity.
            /// </summary>
            public CtxVariable(IVariableContext owner, CIName name, Func<object?> getValue,
               string descriptionFormat = "{0}")
               : base(owner.Name, name, getValue, descriptionFormat)
            {
            }
         }
      }

      #endregion
   }
}
