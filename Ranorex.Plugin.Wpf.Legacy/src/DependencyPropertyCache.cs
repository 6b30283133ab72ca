using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin.Wpf
{
	/// <summary>
	/// Classes utilities used to obtain information about <see cref="DependencyProperty"/> objects.
	/// </summary>
	internal sealed class DependencyPropertyCache
	{
		private readonly Locked<Dictionary<Type, Dictionary<string, DependencyProperty>>> Properties =
			Locked.From(new Dictionary<Type, Dictionary<string, DependencyProperty>>());

		/// <summary>
		/// Determines whether a <see cref="DependencyProperty"/> should be serialized
		/// with its <see cref="Type"/>.
		/// </summary>
		/// <param name="type">The <see cref="Type"/> of a <see cref="DependencyProperty"/>.</param>
		/// <returns><c>true</c> if the should be serialized; <c>false</c> otherwise.</returns>
		public static bool IsSerializable(Type type)
		{
			// DependencyObject-derived types count as serializable even when they lack the
			// Serializable attribute.
			return type.IsSerializable || type.IsSubclassOf(typeof(DependencyObject));
		}

		/// <summary>
		/// Gets the <see cref="DependencyProperty"/> on a <see cref="DependencyObject"/> instance 
		/// with the given name.
		/// </summary>
		/// <param name="depo">The <see cref="DependencyObject"/> instance.</param>
		/// <param name="name">The name of the <see cref="DependencyProperty"/>.</param>
		/// <returns>
		/// An instance of a <see cref="DependencyProperty" /> that corresponds to a WPF element; otherwise, <c>null</c>.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">depo is <c>null</c>.</exception>
		/// <exception cref="System.ArgumentException">name is <c>null</c> or empty.</exception>
		public static DependencyProperty GetLocalProperty(DependencyObject depo, string name)
		{
			if (depo == null)
			{
				throw new ArgumentNullException("depo");
			}

			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("must not be null or empty", "name");
			}

			var locals = depo.GetLocalValueEnumerator();
			while (locals.MoveNext())
			{
				// Names are compared ordinally and without regard to case, so "width" finds
				// "Width"; the first match decides the result even if it is not serializable.
				if (locals.Current.Property.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
				{

					if (IsSerializable(locals.Current.Property.PropertyType))
					{
						return locals.Current.Property;
					}
					else
					{
						// A name match whose type cannot be serialized ends the search with null
						// instead of looking at later local values.
						return null;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the <see cref="DependencyProperty"/> on a <see cref="DependencyObject"/> instance 
		/// with the given name.
		/// </summary>
		/// <param name="depo">The <see cref="DependencyObject"/> instance.</param>
		/// <param name="name">The name of the <see cref="DependencyProperty"/>.</param>
		/// <returns>
		/// An instance of a <see cref="DependencyProperty" /> that corresponds to a WPF element; otherwise, <c>null</c>.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">depo is <c>null</c>.</exception>
		/// <exception cref="System.ArgumentException">name is <c>null</c> or empty.</exception>
		public DependencyProperty GetProperty(DependencyObject depo, string name)
		{
			if (depo == null)
			{
				throw new ArgumentNullException("depo");
			}

			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("must not be null or empty", "name");
			}

			// try to find in type properties
			var type = depo.GetType();
			var propertiesForType = GetPropertiesOfType(type);
			DependencyProperty property;
			// The type dictionary uses the default key comparer, so this match is case sensitive,
			// whereas the local fallback below ignores case.
			if (!propertiesForType.TryGetValue(name, out property))
			{
				// check instance properties
				property = GetLocalProperty(depo, name);
			}

			return property;
		}

		/// <summary>
		/// Gets the <see cref="DependencyProperty"/> objects of a specified type.
		/// </summary>
		/// <param name="type">The specified type.</param>
		/// <exception cref="System.ArgumentNullException">type is <c>null</c>.</exception>
		public Dictionary<string, DependencyProperty> GetPropertiesOfType(Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			// The cache is read and filled inside one locked scope, so concurrent callers for the
			// same type do not both insert; the returned dictionary itself is used outside the
			// lock.
			using (var propertiesScope = Properties.Access())
			{
				Dictionary<string, DependencyProperty> propertiesForType;
				if (!propertiesScope.Value.TryGetValue(type, out propertiesForType))
				{
					propertiesForType = GetPropertiesForTypeUncached(type);
					UpdateCache(propertiesScope, type, propertiesForType);
				}

				return propertiesForType;
			}
		}

		/// <summary>
		/// The properties cache is unified for all instances of the object and static
		/// properties so that lookups are a bit faster.
		/// When a property is looked up on an instance and later again on the type, the
		/// cost of the looking up happens twice.
		/// When a property is looked up on the type first, the other lookup is a no-op.
		/// </summary>
		private static Dictionary<string, DependencyProperty> GetPropertiesForTypeUncached(Type type)
		{
			// FlattenHierarchy gathers public static fields declared on base types too, so a
			// derived type's dictionary includes properties registered by its ancestors.
			return type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
				.Where(field => field.FieldType == typeof(DependencyProperty))
				.Choose(field => GetPropFromFieldUnsafe(field))
				.Where(property => IsSerializable(property.PropertyType))
				.DistinctBy(f => f.Name)
				.ToDictionary(x => x.Name);
		}

		private static DependencyProperty GetPropFromFieldUnsafe(FieldInfo field)
		{
			// This has to be a try/catch because it's possible for the field to throw
			// an exception that we can't predict beforehand
			try
			{
				// A static field is read with a null target; the cast is safe to attempt because
				// the field type was already filtered to DependencyProperty.
				return (DependencyProperty)field.GetValue(null);
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static void UpdateCache(IWriteScope<Dictionary<Type, Dictionary<string, DependencyProperty>>> s, Type type,
			Dictionary<string, DependencyProperty> typeProperties)
		{
			s.Value[type] = typeProperties;
		}

		/// <summary>
		/// Gets the <see cref="DependencyProperty"/>s defined locally on the specified <see cref="DependencyObject"/>.
		/// </summary>
		/// <param name="depo">The <see cref="DependencyObject"/>.</param>
		/// <returns>A <see cref="Dictionary{TKey,TValue}"/> of property names and <see cref="DependencyProperty"/>s.</returns>
		/// <exception cref="System.ArgumentNullException">depo is <c>null</c>.</exception>
		public Dictionary<string, DependencyProperty> GetLocalProperties(DependencyObject depo)
		{
			if (depo == null)
			{
				throw new ArgumentNullException("depo");
			}

			LocalValueEnumerator localEnumerator = depo.GetLocalValueEnumerator();
			// Count only sizes the dictionary up front; skipped entries leave it partly unused.
			var retVal = new Dictionary<string, DependencyProperty>(localEnumerator.Count);
			while (localEnumerator.MoveNext())
			{
				// although WPF doesn't declare dependency properties of type WeakReference, libqt
				// does. This causes an InvalidCastException when reflecting on the property type.
				if (localEnumerator.Current.Property.PropertyType == typeof(WeakReference))
				{
					continue;
				}
				// The first local value with a given name wins; later ones with the same name are
				// ignored rather than making Add throw.
				if (!retVal.ContainsKey(localEnumerator.Current.Property.Name))
				{
					if (IsSerializable(localEnumerator.Current.Property.PropertyType))
					{
						retVal.Add(localEnumerator.Current.Property.Name, localEnumerator.Current.Property);
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Gets the <see cref="DependencyProperty"/>s defined statically and the local values and the adorners.
		/// </summary>
		/// <param name="depo">The <see cref="DependencyObject"/>.</param>
		/// <returns>A <see cref="Dictionary{TKey,TValue}"/> of property names and <see cref="DependencyProperty"/>s.</returns>
		/// <exception cref="System.ArgumentNullException">depo is <c>null</c>.</exception>
		public Dictionary<string, DependencyProperty> GetPropertiesOfInstance(DependencyObject depo)
		{
			Dictionary<string, DependencyProperty> retVal = new Dictionary<string, DependencyProperty>(GetPropertiesOfType(depo.GetType()));
			foreach (var prop in GetLocalProperties(depo))
			{
				// Type-level properties win over local ones of the same name.
				if (!retVal.ContainsKey(prop.Key))
				{
					retVal.Add(prop.Key, prop.Value);
				}
			}

			return retVal;
		}
	}
}
