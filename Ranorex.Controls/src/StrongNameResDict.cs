using System;
using System.Windows;
using Ranorex.Libs;

namespace Ranorex.Controls
{
	/// <summary>
	/// A resource dictionary class that supports referencing a strongly named assembly (works for normal mode and selftest mode, where selftest is part of an assembly with a different key)
	/// </summary>
	internal sealed class StrongNameResDict : ResourceDictionary
	{
		/// <summary>
		/// The value is a format string whose {0} receives the self-test token, or nothing when not
		/// in self-test mode.
		/// </summary>
		public string WeakSourceTemplate { set {
            		string token = RanorexEnvironment.IsSelfTest ? (";V13.1.0;" + RanorexEnvironment.RanorexTokenString) : string.Empty;
            		Source = new Uri(string.Format(value, token));
        	}}
	}
}
