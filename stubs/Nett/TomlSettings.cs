// Stand-in for Nett's TomlSettings (Nett is not served): per-type instance factories and
// conversions between custom types and TOML strings or integers.
using System;
using System.Collections.Generic;

namespace Nett
{
    public sealed class TomlSettings
    {
        internal readonly Dictionary<Type, Func<object>> Creators = new Dictionary<Type, Func<object>>();
        internal readonly Dictionary<Type, Func<object, object>> ToToml = new Dictionary<Type, Func<object, object>>();
        internal readonly Dictionary<Type, Func<object, object>> FromToml = new Dictionary<Type, Func<object, object>>();

        private TomlSettings()
        {
        }

        public static TomlSettings Create(Action<Builder> configure)
        {
            var settings = new TomlSettings();
            configure(new Builder(settings));
            return settings;
        }

        public sealed class Builder
        {
            private readonly TomlSettings settings;

            internal Builder(TomlSettings settings)
            {
                this.settings = settings;
            }

            public Builder ConfigureType<T>(Action<TypeSettings<T>> configure)
            {
                configure(new TypeSettings<T>(settings));
                return this;
            }
        }

        public sealed class TypeSettings<T>
        {
            private readonly TomlSettings settings;

            internal TypeSettings(TomlSettings settings)
            {
                this.settings = settings;
            }

            public TypeSettings<T> WithConversionFor<TToml>(Action<Conversion<T, TToml>> configure) where TToml : TomlObject
            {
                configure(new Conversion<T, TToml>(settings));
                return this;
            }

            public TypeSettings<T> CreateInstance(Func<T> create)
            {
                settings.Creators[typeof(T)] = () => create();
                return this;
            }
        }

        public sealed class Conversion<T, TToml> where TToml : TomlObject
        {
            private readonly TomlSettings settings;

            internal Conversion(TomlSettings settings)
            {
                this.settings = settings;
            }

            public Conversion<T, TToml> ToToml(Func<T, object> convert)
            {
                settings.ToToml[typeof(T)] = v => convert((T)v);
                return this;
            }

            public Conversion<T, TToml> FromToml(Func<TToml, T> convert)
            {
                settings.FromToml[typeof(T)] = raw => convert(Wrap(raw));
                return this;
            }

            private static TToml Wrap(object raw)
            {
                // Any value that is not a string, such as a TOML float or boolean, is wrapped as a
                // TomlInt through Convert.ToInt64, whereas Nett hands the conversion the value in
                // its own TOML type.
                TomlObject value = raw is string s ? (TomlObject)new TomlString(s) : new TomlInt(Convert.ToInt64(raw));
                return (TToml)value;
            }
        }
    }
}
