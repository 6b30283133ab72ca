/*
 * Builds an options object from a parsed command line that maps argument names to values.
 * CreateOptionsInternal chooses the type, applies every attribute default, then applies the
 * command-line entries over them. It then records an error for each required option that was never
 * set and finally raises the created event on the instance. When no concrete type is given, a
 * runtime switch can choose one: among the types found by Init, the switch class that the base
 * type derives from names a property, and that property's command-line value is looked up in a
 * case-insensitive map of switch values to target types. Init must run first; otherwise the list
 * is empty and the base type itself is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ranorex.Core.CmdLine
{
    public static class OptionsFactory
    {
        /// <summary>
        /// Set by Init; it starts as an empty list, so switch resolution finds nothing until Init
        /// has been called.
        /// </summary>
        private static IList<Type> allCmdOptionTypes;

        static OptionsFactory()
        {
            allCmdOptionTypes = new List<Type>();
        }

        public static void Init(Assembly asm)
        {
            // Replaces the list, so a later call with another assembly discards the types found in
            // the first.
            allCmdOptionTypes = ReflectionUtil.GetSubTypesOfType<OptionsBase>(asm);
        }

        /// <summary>
        /// Creates an options instance and fills in the values.
        /// </summary>
        /// <typeparam name="T">The OptionsBase derived base class of the Argument Instance</typeparam>
        /// <param name="commandLine">The command line to parse</param>
        /// <param name="errors">out parameter, returns a list of errors that occured during parsing</param>
        /// <returns>an instance with the values set.</returns>
        public static T CreateOptions<T>(IDictionary<string, string> commandLine, out IList<OptionError> errors) where T : OptionsBase
        {
            errors = new List<OptionError>();
            // Passing null as the concrete type is what enables runtime switch resolution; the
            // other overloads skip it.
            return (T)CreateOptionsInternal(commandLine, null, typeof(T), ref errors);
        }

        public static TConcrete CreateOptions<TBase, TConcrete>(IDictionary<string, string> commandLine, out IList<OptionError> errors, bool resolveConcreteType) where TBase : OptionsBase where TConcrete : TBase
        {
            errors = new List<OptionError>();
            // TConcrete is created directly, so no runtime switch lookup happens.
            return (TConcrete)CreateOptionsInternal(commandLine, typeof(TConcrete), typeof(TBase), ref errors);
        }

        /// <summary>
        /// Creates an options instance and fills in the values.
        /// </summary>
        /// <typeparam name="T">The OptionsBase derived type of the Argument Instance</typeparam>
        /// <param name="commandLine">The command line to parse</param>
        /// <param name="optionType">The type of the options to create.</param>
        /// <param name="errors">out parameter, returns a list of errors that occured during parsing</param>
        /// <returns>an instance with the values set.</returns>
        public static T CreateOptions<T>(IDictionary<string, string> commandLine, Type optionType, out IList<OptionError> errors) where T : OptionsBase
        {
            errors = new List<OptionError>();
            // The same type is given for both arguments, so optionType is instantiated as is and
            // the result is cast to T, which throws if it is not a T.
            return (T)CreateOptionsInternal(commandLine, optionType, optionType, ref errors);
        }

        public static OptionsBase CreateOptionsInternal(IDictionary<string, string> commandLine, Type optionsType, Type baseType, ref IList<OptionError> errors)
        {
            OptionsBase opt = null;

            if (optionsType == null)
            {
                //try to resolve the runtime options
                opt = ResolveRuntimeOptionsType(commandLine, baseType);
                if (opt == null)
                {
                    opt = Activator.CreateInstance(baseType) as OptionsBase;
                }
            }
            else
            {
                opt = Activator.CreateInstance(optionsType) as OptionsBase;
            }

            // Order matters: defaults go in first so that command-line values overwrite them, and
            // the required check runs last so it sees both.
            FillDefaultValues(ref opt);
            FillOptions(ref opt, commandLine, ref errors);
            ValidateRequiredOptionsWereSet(opt, ref errors);

            opt.RaiseOptionsCreated();

            return opt;
        }

        private static void FillDefaultValues(ref OptionsBase options)
        {
            // Errors from applying defaults go into this local list and never reach the caller.
            IList<OptionError> errors = new List<OptionError>();
            foreach (var pair in ReflectionUtil.RetrievePropertyList<OptionAttribute>(options))
            {
                if (pair.Right.DefaultValue != null)
                {
                    // The short name is used as the key when present; SetArgumentValue must accept
                    // either name.
                    string argName = pair.Right.ShortName ?? pair.Right.LongName;
                    options.SetArgumentValue(argName, pair.Right.DefaultValue, ref errors);
                }
            }
        }

        private static void FillOptions(ref OptionsBase options, IDictionary<string, string> commandLine, ref IList<OptionError> errors)
        {
            // Entries are applied in the dictionary's enumeration order, and each error is
            // appended to the caller's list.
            foreach (string arg in commandLine.Keys)
            {
                options.SetArgumentValue(arg, commandLine[arg], ref errors);
            }
        }

        private static void ValidateRequiredOptionsWereSet(OptionsBase options, ref IList<OptionError> errors)
        {
            foreach (var pair in ReflectionUtil.RetrievePropertyList<OptionAttribute>(options))
            {
                var pi = pair.Left;
                var oa = pair.Right;

                // Only properties recorded in PropertiesThatWereSet count, so a required option is
                // judged by that record, not by its current value.
                if (pair.Right.Required && !options.PropertiesThatWereSet.Contains(pi.Name))
                {
                    var error = new OptionError
                    {
                        ErrorType = OptionError.ErrorTypes.RequiredArgMissing,
                        Message = string.Format("The required argument '{0}' was not set.", ArgumentName(oa))
                    };
                    errors.Add(error);
                }
            }
        }

        private static string ArgumentName(OptionAttribute attribute)
        {
            bool hasShortName = !string.IsNullOrEmpty(attribute.ShortName);
            bool hasLongName = !string.IsNullOrEmpty(attribute.LongName);

            // Example: short name "h" and long name "help" give "h | help"; a long name alone
            // gives "help".
            return string.Format("{0}{1}{2}",
                                 hasShortName ? attribute.ShortName : string.Empty,
                                 hasShortName ? " | " : string.Empty,
                                 hasLongName ? attribute.LongName : string.Empty);
        }

        private static OptionsBase ResolveRuntimeOptionsType(IDictionary<string, string> cmdLine, Type baseType)
        {
            var withRuntimeSwitch = ReflectionUtil.GetTypesWithAttribute<RuntimeOptionSwitchAttribute>(allCmdOptionTypes, true);
            Type optionBaseClass = null;
            foreach (var runtimeOption in withRuntimeSwitch)
            {
                // There is no break, so if several switch types are assignable, the last one in
                // the list wins.
                if (runtimeOption.IsAssignableFrom(baseType))
                {
                    optionBaseClass = runtimeOption;
                }
            }
            if (optionBaseClass == null)
            {
                return null;
            }

            var runtimeSwitches = ReflectionUtil.GetAttributes<RuntimeOptionSwitchAttribute>(optionBaseClass, true, false);
            var runtimeSwitchProperties = ReflectionUtil.GetPropertiesAttributeIsAppliedOn<RuntimeOptionSwitchAttribute>(optionBaseClass, false);
            // A switch class with more than one switch property is rejected with an exception.
            if (runtimeSwitchProperties.Count > 1)
            {
                throw new InvalidOperationException("RuntimeSwitch attribute cannot be applied to multiple properties.");
            }

            var property = runtimeSwitchProperties[0];

            var optionAttrs = ReflectionUtil.GetPropertyAttributesWithType<OptionAttribute>(property);
            if (optionAttrs.Count != 1)
            {
                throw new InvalidOperationException("Runtimeswitch property also needs the Option attribute");
            }

            var option = optionAttrs[0];

            // extract the corresponding command line value
            // do not map the value of this option to the property, otherwise an exception is thrown
            string commandLineArgumentValue = GetArgumentValue(cmdLine, option);

            Dictionary<string, Type> optionTypes = BuildRuntimeTypeMap(runtimeSwitches);

            Type type = null;
            // A type is created only if the switch was given, its value is a known key, and that
            // key maps to a non-null type. Otherwise the switch class itself is created, not the
            // requested base type.
            if (commandLineArgumentValue != null && optionTypes.TryGetValue(commandLineArgumentValue, out type) && type != null)
            {
                OptionsBase opt = Activator.CreateInstance(type) as OptionsBase;
                // Marks the switch property as set, so a Required attribute on it passes
                // validation.
                opt.PropertiesThatWereSet.Add(property.Name);
                return opt;
            }
            return Activator.CreateInstance(optionBaseClass) as OptionsBase;
        }

        private static Dictionary<string, Type> BuildRuntimeTypeMap(IList<RuntimeOptionSwitchAttribute> switches)
        {
            // Keys are case-insensitive, so "/mode:Fast" and "/mode:fast" select the same type;
            // two switch attributes whose values differ only by case make Add throw.
            var dict = new Dictionary<string, Type>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var roa in switches)
            {
                dict.Add(roa.Value, roa.TargetType);
            }
            return dict;
        }

        private static string GetArgumentValue(IDictionary<string, string> cmdLine, OptionAttribute option)
        {
            string value = null;
            // The long name is tried first, and the short name only if the long name is empty or
            // has no entry. Returns null when neither is found.
            if (!string.IsNullOrEmpty(option.LongName) && cmdLine.TryGetValue(option.LongName, out value))
            {
                return value;
            }
            if (!string.IsNullOrEmpty(option.ShortName))
            {
                cmdLine.TryGetValue(option.ShortName, out value);
            }
            return value;
        }
    }
}
