/*
 * Asks a sequence of specialized overlay services, in order, for an icon or navigation link for an
 * object and returns the first one found. Test suite, smart folder and test case nodes are first
 * converted to their Rx forms, so the specialized services always receive the generalized object,
 * and each lookup is wrapped in OptEx.Try.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations;
using Ranorex.Core.Integration;
using Ranorex.Core.Testing;
using Ranorex.Libs;

namespace Ranorex.Controls.Services
{
    internal sealed class AggregateOverlayService : IAggregateOverlayService
    {
        private readonly IEnumerable<IOverlayService> specialized;

        public AggregateOverlayService(IEnumerable<IOverlayService> specialized)
        {
            this.specialized = specialized.CheckNotNull(nameof(specialized));
        }

        public Opt<Image> GetIcon(object obj) => OptEx.Try(() =>
            GetFirstSpecializedValueOrNone<Image>(obj, static s => s.GetIcon));

        public Opt<NavLink> GetNavLink(object obj) => OptEx.Try(() =>
            GetFirstSpecializedValueOrNone<NavLink>(obj, static s => s.GetNavLink));

        /// <summary>
        /// Objects of any other type are passed on unchanged.
        /// </summary>
        private static object TranslateObjectToGeneralized(object obj) => obj switch
        {
            SmartFolderNode sfNode => sfNode.ToRxSmartFolder(),
            TestCaseNode tcNode => tcNode.ToRxTestCase(),
            TestSuite d => d.ToRxTestSuite(),
            _ => obj
        };

        /// <summary>
        /// Services are queried in the order the sequence yields them and the first result with a
        /// value is returned, so earlier services take precedence; if none answers, or the sequence
        /// is empty, the result is None.
        /// </summary>
        private Opt<T> GetFirstSpecializedValueOrNone<T>(object obj,
            Func<IOverlayService, Func<object, Opt<T>>> func)
        {
            var targetObj = TranslateObjectToGeneralized(obj);

            foreach (var service in this.specialized)
            {
                var result = func(service)(targetObj);
                if (result.HasValue) return result;
            }

            return Opt<T>.None;
        }
    }
}
