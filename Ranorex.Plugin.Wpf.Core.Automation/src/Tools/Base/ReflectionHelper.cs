/*
 * Builds WpfMethodInfo descriptions of the public methods declared along a type's base-class
 * chain. The walk stops at object, DispatcherObject or DependencyObject, and also at the first
 * base type whose name begins with "System". Property and event accessors and methods with out
 * parameters are left out. A method whose types cannot be converted is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace Ranorex.Plugin.Wpf.Core.Tools.Base
{
    internal static class ReflectionHelper
    {
        internal static readonly Type[] StopTypes = new[] { typeof( object ), typeof( DispatcherObject ), typeof( DependencyObject ) };

        public static WpfMethodInfo[] GetMethodsOf( Type type )
        {
            if( type is null )
                throw new ArgumentNullException( nameof( type ) );

            // Index 0 always keeps the requested type, even a System one. For a custom class
            // derived from System.Windows.Controls.Button, the custom class is kept and Button
            // ends the walk.
            return
                CreateTypeLineageIterator( type, StopTypes )
                .TakeWhile( ( x, i ) => i == 0 || !x.FullName.StartsWith( "System" ) )
                .SelectMany( x => x.GetMethods( BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly ) )
                .Where( mi => !IgnoredMethodPrefixes.Any( mi.Name.StartsWith ) && !mi.GetParameters().Any( p => p.IsOut ) )
                .Choose( mi =>
                {
                    // If ToWpfType or a constructor throws, null is returned, so Choose leaves out
                    // that method.
                    try
                    {
                        return new WpfMethodInfo( mi.Name,
                                                  mi.ReturnType.ToWpfType(),
                                                  mi.GetParameters()
                                                    .Select( p => new WpfArgumentInfo( p.Name, p.ParameterType.ToWpfType() ) )
                                                    .ToArray() );
                    }
                    catch
                    {
                        return default( WpfMethodInfo? );
                    }
                } )
                .ToArray();
        }

        private static readonly String[] IgnoredMethodPrefixes = new[] { "add_", "remove_", "set_", "get_" };

        /// <summary>
        /// Yields the type and then its base types, ending at null or at a stop type. Stop types
        /// are never yielded, so passing one in gives an empty sequence.
        /// </summary>
        internal static IEnumerable<Type> CreateTypeLineageIterator( Type type, Type[] stop )
        {
            var curType = type;
            while( curType is not null && !stop.Contains( curType ) )
            {
                yield return curType;

                curType = curType.BaseType;
            }
        }
    }
}
