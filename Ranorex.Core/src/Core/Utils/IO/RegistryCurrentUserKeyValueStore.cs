/*
 * Keeps user settings in the current user's registry under Software\Ranorex. A key such as
 * "Recorder/Theme" is split at '/': the leading parts name nested subkeys and the last part names
 * the value. Each Get or Set opens the subkey chain, creating any missing subkey. If that fails,
 * Get returns the default and Set returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using Ranorex.Common.Types;
using Ranorex.Libs;

namespace Ranorex.Core.Utils.IO
{
	/// <summary>
	/// A key-value store that stores both keys and values as string in <see cref="Registry.CurrentUser"/> under the key <c>Software/Ranorex</c>.
	/// </summary>
	internal class RegistryCurrentUserKeyValueStore : IUserKeyValueStore
	{
		private static readonly IEnumerable<string> rootKeys = new List<string>{ "Software", "Ranorex" };
		private static readonly char seperator = '/';


		public string Get(string key, string defaultValue)
		{
			return GetInternal(key, defaultValue);
		}

		public bool Set(string key, string value)
		{
			return SetInternal(key, value);
		}

		public bool Get(string key, bool defaultValue)
		{
			// The default is turned into text and the result is parsed back with Boolean.Parse,
			// which throws if the stored text is not a boolean.
			return Boolean.Parse(GetInternal(key, defaultValue.ToString()));
		}

		public bool Set(string key, bool value)
		{
			return SetInternal(key, value);
		}


		private static string GetInternal(string key, string defaultValue)
		{
			return GetOrCreateRoot(Path(key)).Try(k => k.GetValue(Key(key), defaultValue).ToString()).UnwrapOr(defaultValue);
		}

		private static bool SetInternal(string key, object value)
		{
			return GetOrCreateRoot(Path(key)).Try(k =>
			{
				k.SetValue(Key(key), value);
				return true;
			}).UnwrapOr(false);
		}

		private static Opt<RegistryKey> GetOrCreateRoot(IEnumerable<string> subPath)
		{
			try
			{
				var keys = new List<string>(rootKeys);
				keys.AddRange(subPath);

				var current = Registry.CurrentUser;
				foreach (var part in keys) current = current.CreateSubKey(part);

				return Opt.From(current);
			}
			catch (Exception)
			{
				return Opt<RegistryKey>.None;
			}
		}

		private static string Key(string key)
		{
			return key.Split(seperator).Last();
		}

		private static IEnumerable<string> Path(string key)
		{
			// The last segment is dropped by reversing, skipping one and reversing again;
			// "A/B/Name" gives A, B, while "Name" gives nothing, so that value sits directly under
			// Software\Ranorex.
			return key.Split(seperator).AsEnumerable().Reverse().Skip(1).Reverse();
		}
	}
}
