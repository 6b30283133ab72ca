/*
 * Converts Ranorex key sequences into Selenium key text. Plain characters pass through unchanged,
 * and each brace group such as {Return} or {Back down} is replaced by the matching Selenium key
 * string, with letters lowercased and shift keys dropped. Unsupported groups throw
 * NotSupportedException.
 */
using OpenQA.Selenium;
using Ranorex.Common.Validation;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WinKeys = System.Windows.Forms.Keys;

namespace Ranorex.Plugin.Driver
{
	internal static class KeySequenceTranslator
	{
		private static readonly Dictionary<WinKeys, string> Lookup = new Dictionary<WinKeys, string>
		{
			{WinKeys.Return, Keys.Return},
			{WinKeys.Back, Keys.Backspace},
			{WinKeys.Space, " "},
			{WinKeys.LShiftKey, string.Empty},
			{WinKeys.RShiftKey, string.Empty},
			{WinKeys.LControlKey, Keys.LeftControl},
			{WinKeys.RControlKey, Keys.Control},
			{WinKeys.Tab, Keys.Tab},
			{WinKeys.Delete, Keys.Delete},
			{WinKeys.Home, Keys.Home}
		};

		private const string EscapeGropPattern = @"\{[^{}]+}";

		public static string Translate(string keySequence)
		{
			keySequence.CheckIsReadable(nameof(keySequence));
			return Regex.Replace(keySequence, EscapeGropPattern, TranslateEscapeGroup);
		}

		public static string TranslateEscapeGroup(Match match)
		{
			// Space sends its character on the down event only, so the up event yields nothing;
			// e.g. {Space down}{Space up} types one space.
			if (match.Value.Equals("{Space up}", StringComparison.OrdinalIgnoreCase))
				return string.Empty;
			var keySequence = match.Value
				.TrimStart('{').TrimEnd('}')
				.Replace(" down", string.Empty)
				.Replace(" up", string.Empty)
				.Replace("Backspace", "Back");
			// If the name is not an enum member, a lowercase "key" is removed and parsing is
			// retried; a second failure throws.
			if (!Enum.TryParse(keySequence, out WinKeys key))
			{
				keySequence = keySequence.Replace("key", string.Empty);
				if (!Enum.TryParse(keySequence, out key))
				{
					var message = string.Format(Localization.ErrorEscapeGroupNotSupportedA1, match.Value);
					throw new NotSupportedException(message);
				}
			}
			if (key >= WinKeys.A && key <= WinKeys.Z)
				return key.ToString().ToLower();
			if (!Lookup.TryGetValue(key, out var result))
			{
				var message = string.Format(Localization.ErrorEscapeGroupNotSupportedA1, match.Value);
				throw new NotSupportedException(message);
			}
			return result;
		}
	}
}
