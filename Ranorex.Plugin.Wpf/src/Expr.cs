using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Ranorex.Plugin
{
	static class Expr
	{
		/// <summary>
		/// An expression accessor - returns PropertyInfo for a property.
		/// Doesn't even have to initialise the class. Just use typeof(ExampleClass)
		/// </summary>
		/// <typeparam name="TSource">Class type that contains the property</typeparam>
		/// <typeparam name="TProperty">Property Type</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="propertyLambda">The property.</param>
		/// <returns>Property Info</returns>
		/// <exception cref="System.ArgumentException">
		/// Expression is not a property
		/// or
		/// Expression is not a property
		/// or
		/// Expresion is for a property that isn't from the correct class.
		/// </exception>
		public static PropertyInfo GetPropertyInfo<TSource, TProperty>(
			TSource source,
			Expression<Func<TSource, TProperty>> propertyLambda)
		{
			var type = typeof(TSource);

			var member = propertyLambda.Body as MemberExpression;
			if (member == null)
			{
				throw new ArgumentException(string.Format(
					"Expression '{0}' refers to a method, not a property.",
					propertyLambda));
			}

			var propInfo = member.Member as PropertyInfo;
			if (propInfo == null)
			{
				throw new ArgumentException(string.Format(
					"Expression '{0}' refers to a field, not a property.",
					propertyLambda));
			}

			if ((type != propInfo.ReflectedType) && (!type.IsSubclassOf(propInfo.ReflectedType)))
			{
				throw new ArgumentException(string.Format(
					"Expression '{0}' refers to a property that is not from type {1}.",
					propertyLambda,
					type));
			}

			return propInfo;
		}

		public static string NameOf<TSource, TProperty>(
			TSource source,
			Expression<Func<TSource, TProperty>> propertyLamba)
		{
			return GetPropertyInfo(source, propertyLamba).Name;
		}

		public static Type TypeOf<TSource, TProperty>(
			TSource source,
			Expression<Func<TSource, TProperty>> propertyLambda)
		{
			return GetPropertyInfo(source, propertyLambda).PropertyType;
		}
	}
}
