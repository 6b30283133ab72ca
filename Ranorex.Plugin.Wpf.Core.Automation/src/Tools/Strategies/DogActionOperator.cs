using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;

using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using Ranorex.Plugin.Wpf.Core.Extensions;
using Ranorex.Core.Contracts;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    /// <summary>
    /// The DependecyObjectGroup action invokation operator.
    /// </summary>
    internal sealed class DogActionOperator : IActionOperator
    {
        private readonly TypeDescriberContext context;

        /// <summary>
        /// Constructs the group action invokation operator.
        /// </summary>
        public DogActionOperator(TypeDescriberContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Set focus on the group of the given <c>DependencyObject</c>.
        /// </summary>
        /// <param name="depo">Source object representing the group</param>
        /// <returns>Boolean value indicating the success of the operation</returns>
        public bool SetFocus(DependencyObject depo)
        {
            // Callers must pass a DepoGroup; any other object throws InvalidCastException.
            var dog = (DepoGroup)depo;
            var repObj = GetRepresentativeInputElement(dog);
            if (repObj == null)
                return false;
            // Focus is delegated to the chosen member's own operator.
            return GetNextOperator(dog, repObj).SetFocus(repObj);
        }

        //------------
        // Invocation
        //------------

        /// <summary>
        /// Invokes the method of the group <c>DependencyObject</c>.
        /// </summary>
        /// <param name="depo">The group that represents one or more controls</param>
        /// <param name="name">Name of the method to call</param>
        /// <param name="args">Argument to match against methods</param>
        /// <returns>Result of the action or <c>WpfError</c> value</returns>
        public Res<object, WpfError> InvokeMethod(DependencyObject depo, string name, AutomationArgumentInfo[] args)
        {
            var dog = (DepoGroup)depo;
            // find out which control has the method and call it
            var rep = GetMemberForAction(dog, name);
            if (rep == null)
                return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownMethod, name);
            // When no member lists the action, the leader still receives it, so
            // DepoActionOperator's built-in actions and lookup by name still apply.
            return GetNextOperator(dog, rep).InvokeMethod(rep, name, args);
        }

        //--------
        // Helper
        //--------

        private static DependencyObject GetRepresentativeInputElement(DepoGroup dog)
        {
            // Prefers the leader; otherwise the first input member in order, and then the first
            // element hosted by a content host member.
            var repObj = dog.Leader as IInputElement as DependencyObject;
            if (repObj == null)
            {
                repObj = dog.MembersInOrder.FirstOrDefault(x => x is IInputElement) ?? GetInputElementFromContentHost(dog);
            }
            return repObj;
        }

        private static DependencyObject GetInputElementFromContentHost(DepoGroup dog)
        {
            return dog.MembersInOrder.OfType<IContentHost>()
                .SelectMany(h => h.HostedElements.ToEnumerable().OfType<DependencyObject>()).FirstOrDefault();
        }

        private IActionOperator GetNextOperator(DepoGroup dog, DependencyObject depo)
        {
            // The group itself is handled by the plain operator, because asking strategy selection
            // for the group would give this operator back and recurse.
            if (dog == depo)
                return new DepoActionOperator(context.WpfReflection, context);
            return DepoStrategySelection.GetActionOperator(context, depo);
        }

        private DependencyObject GetMemberForAction(DepoGroup dog, string name)
        {
            // The leader wins over members that also list the action; action names are compared
            // ignoring case.
            return TryLeaderFor(dog, name) ?? TryMemberFor(dog, name) ?? dog.Leader;
        }

        private DependencyObject TryLeaderFor(DepoGroup dog, string name)
        {
            if (!HasAction(dog.Leader, name))
                return null;
            return dog.Leader;
        }

        private DependencyObject TryMemberFor(DepoGroup dog, string name)
        {
            return dog.MembersInOrder.FirstOrDefault(x => HasAction(x, name));
        }

        private bool HasAction(DependencyObject depo, string name)
        {
            return GetAvailableActions(depo).Any(x => string.Equals(x.Name, name, System.StringComparison.OrdinalIgnoreCase));
        }

        private IEnumerable<WpfMethodInfo> GetAvailableActions(DependencyObject depo)
        {
            return DepoStrategySelection.GetTypeDescriber(context, depo).GetAvailableMethods(depo);
        }
    }
}
