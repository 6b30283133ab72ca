/*
 * Runs a delegate at most once per instance and caches its result. The non-generic class wraps an
 * Action in an ExecuteOnce<object> whose delegate returns null. The generic class keeps an
 * executed flag in a Locked<bool> and stores the result for later calls.
 */
using System;
using System.Runtime.CompilerServices;
using Ranorex.Common.Threading;
using JetBrains.Annotations;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Flow {
    internal sealed class ExecuteOnce {
        private readonly ExecuteOnce<object> executor;

        public ExecuteOnce(Action toExecute) {
            Common.Validation.GenericValidationExtensions.CheckNotNull(toExecute, "toExecute");
            executor = new ExecuteOnce<object>(() => {
                toExecute();
                return null;
            });
        }

        public void Execute() { executor.Execute(); }
    }

    internal sealed class ExecuteOnce<T> {
        private readonly Func<T>      toExecute;
        private          T            result;
        private readonly Locked<bool> executed = new Locked<bool>(false);

        public ExecuteOnce([NotNull] Func<T> toExecute) {
            this.toExecute = toExecute.CheckNotNull("toExecute");
        }

        public T Execute() {
            using (var r = executed.Access()) {
                // The flag is set only after the delegate returns. If the delegate throws, the
                // flag stays false and a later Execute runs the delegate again.
                if (!r.Value) {
                    result    = toExecute();
                    r.Value = true;
                }
            }
            return result;
        }
    }
}
