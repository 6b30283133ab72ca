using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace Ranorex.Core.Data
{
	/// <summary>
	/// Builds strings whose length lies in [MinLength, MaxLength] and whose characters come from
	/// the enabled character sets. Each set is served by its own one-character regex generator.
	/// </summary>
	internal class RandomStringGenerator : IDataGenerator
	{
		/// <summary>
		/// The name of the generator that can be passed to the RandomDataGeneratorHelper to generate an instance of this generator.
		/// </summary>
		public const string GeneratorName = "Random String";

		private readonly IRandomProvider rand;
		private readonly RandomStringGeneratorOptions options = new RandomStringGeneratorOptions();
		
		/// <summary>
		/// Initializes a new instance of the <see cref="RandomStringGenerator"/> class.
		/// </summary>
		/// <param name="randomProvider">The random provider.</param>
		public RandomStringGenerator(IRandomProvider randomProvider)
		{
			if(null == randomProvider) throw new ArgumentNullException("randomProvider");

			this.rand = randomProvider;
		}

		#region IDataGenerator Members

		public string Name
		{
			get { return GeneratorName; }
		}

		public string Description
		{
			get { return "Generates random string containing the specified characters with a length in the interval [Min, Max]."; }
		}

		public IDataGeneratorOptions Options
		{
			get { return this.options; }
		}

		/// <summary>
		/// Generates count object of string type and returns them. The options for the string generation are
		/// set via the options property of the generator.
		/// </summary>
		/// <param name="count">The number of strings that shall be generated. Must don't be negative.</param>
		/// <returns>An object array of size count containing string values based on the current configuration.</returns>
		public object[] Generate(int count)
		{
			if(options.MaxLength < options.MinLength) throw new System.ArgumentException("'Max' has to be greater or equal to 'Min'.");

			// read random string parameters and build the regular expression for them.
			// use distinct regular expressions to check for overlapping char sets and to reduce
			// the regex generator complexity.
			List<string> usedCharExpressions = new List<string>();
			// One regex generator is created per enabled set, each with a single-character
			// pattern.
			List<RandomRegexStringGenerator> passedRex = new List<RandomRegexStringGenerator>();
			if (this.options.Latin) usedCharExpressions.Add("[a-zA-Z]");
			if(this.options.Numbers) usedCharExpressions.Add(Numbers.AsRegexRange());
			if (this.options.Underlines) usedCharExpressions.Add("_");
			if (this.options.SpecialChars) usedCharExpressions.Add(@"[!#\$%&'*+-/=\?\{\}\^'|~]");
			if (this.options.ChineseLetters) usedCharExpressions.Add(ChineseChars.AsRegexRange());
			if (this.options.GreekLetters) usedCharExpressions.Add(GreekChars.AsRegexRange());
			if (this.options.ArabicLetters) usedCharExpressions.Add(ArabicChars.AsRegexRange());
			if (this.options.CyrillicLetters) usedCharExpressions.Add(CyrillicChars.AsRegexRange());
			// Additional is wrapped as a character class. The setter blocks '[', ']' and '-',
			// which the scanner treats as separate tokens rather than literals.
			if(this.options.Additional.Length > 0) usedCharExpressions.Add("[" + this.options.Additional + "]");

			foreach (string chars in usedCharExpressions)
			{
				RandomRegexStringGenerator stringGen = new RandomRegexStringGenerator(this.rand);
				stringGen.RegexGeneratorOptions.RegularExpression = chars;
				passedRex.Add(stringGen);
			}


			// generate result array
			object[] resultArray = new object[count];

			// every StringBuilder represents one string
			for(int i = 0; i < count; ++i)
			{
				// generate next string
				StringBuilder builder = new StringBuilder();

				//get random string length
				Repeater strRepeater = new Repeater() { Min = this.options.MinLength, Max = this.options.MaxLength };
				// A Repeater with Max set draws inclusively; the defaults of 0 and 20 give lengths
				// 0 to 20, so empty strings occur.
				int strLen = strRepeater.GetTargetValue(this.rand);

				// With no set enabled and no additional characters, passedRex is empty and the
				// lookup below throws as soon as a non-empty length is drawn.
				for(int len = 0; len < strLen; ++len)
				{
					// choose a generator that yields the next chracter
					int chosenGenerator = this.rand.NextInt(0, passedRex.Count);

					// Each Generate(1) call parses its one-character pattern again, so every
					// character costs a full parse.
					string nextCharext = (string)passedRex[chosenGenerator].Generate(1)[0];
					builder.Append(nextCharext);
				}

				resultArray[i] = builder.ToString();
			}

			return resultArray;
		}

		#endregion


		/// <summary>
		/// Inclusive character range; AsRegexRange renders it as a bracket class, e.g. '0'..'9'
		/// becomes "[0-9]".
		/// </summary>
		public struct CharRange
		{
			public char Min;
			public char Max;

			public CharRange(char min, char max)
			{
				this.Min = min;
				this.Max = max;
			}

			public string AsRegexRange()
			{
				StringBuilder builder = new StringBuilder();

				builder.Append('[');
				builder.Append(this.Min);
				builder.Append('-');
				builder.Append(this.Max);
				builder.Append(']');

				return builder.ToString();
			}
		}

		public static readonly CharRange LatinSmall = new CharRange('a', 'z');
		public static readonly CharRange LatinBig = new CharRange('A', 'Z');
		public static readonly CharRange Numbers = new CharRange('0', '9');
		public static readonly CharRange ChineseChars = new CharRange('与', '兩');
		public static readonly CharRange GreekChars = new CharRange('Ͱ', 'ϯ');
		public static readonly CharRange CyrillicChars = new CharRange('Ѐ', 'ԯ');
		public static readonly CharRange ArabicChars = new CharRange('؀', 'ۿ');

		private class RandomStringGeneratorOptions : GeneratorOptionsBase, IDataGeneratorOptions
		{
			private const string KeyMinLength = "MinLen";
			private const string KeyMaxLength = "MaxLen";
			private const string KeyLatin = "Latin";
			private const string KeyNumbers = "Numbers";
			private const string KeyUnderlines = "Underlines";
			private const string KeySpecial = "Special";
			private const string KeyGreek = "Greek";
			private const string KeyChinese = "Chinese";
			private const string KeyCyrillic = "Cyrillic";
			private const string KeyArabic = "Arabic";
			private const string KeyAdditional = "Additional";

			private int minLength;
			private int maxLength;
			private string additional;

			/// <summary>
			/// MinLength is set while maxLength is still 0, so 0 passes; MaxLength = 20 then passes
			/// against minLength 0. Numbers keeps its default false, matching the fallback in
			/// LoadFromDictionary.
			/// </summary>
			public RandomStringGeneratorOptions()
			{
				this.MinLength = 0;
				this.MaxLength = 20;
				this.Latin = true;
				this.Underlines = true;
				this.SpecialChars = true;
				this.GreekLetters = false;
				this.ChineseLetters = false;
				this.CyrillicLetters = false;
				this.ArabicLetters = false;
				this.Additional = "";
			}

			#region MinLength
			/// <summary>
			/// Gets or sets the length of the min string.
			/// </summary>
			/// <value>
			/// The length of the min string.
			/// </value>
			[DisplayName("Minimum Length")]
			[Description("The minimum length of the generated strings. Has to be greater or equal to '0'.")]
			public int MinLength
			{
				get { return this.minLength; }
				set 
				{
					// Negative lengths are rejected here. MaxLength cannot drop below MinLength,
					// so it also never goes below 0.
					if(value > this.MaxLength || value < 0) throw new ArgumentException("'Minimum Length' has to be less or equal to 'Maximum Length' and greater or equal to '0'.");

					this.minLength = value;
				}
			}
			#endregion

			#region MaxLength
			/// <summary>
			/// Gets or sets the length of the max string.
			/// </summary>
			/// <value>
			/// The length of the max string.
			/// </value>
			[DisplayName("Maximum Length")]
			[Description("The maximum length of the generated strings. Has to be greater or equal to 'Minimum Length.")]
			public int MaxLength
			{
				get { return this.maxLength; }
				set 
				{
					// Checked only against minLength; the zero bound follows from MinLength never
					// being negative.
					if(value < this.minLength) throw new ArgumentException("'Maximum Length' has to be greatr or equal to 'Minimum Length' and greater or equal to '0'.");
					this.maxLength = value;
				}
			}
			#endregion


			#region Latin
			/// <summary>
			/// Gets or sets a boolean flag that indicates whether the generated string may contain the characters of the latin alphabet.
			/// </summary>
			/// <value>
			///   True, if the string may contain latin alphabet characters. Otherwise False.
			/// </value>
			[DisplayName("Latin Characters")]
			[Description("If set to 'True' the generated strings may contain Latin characters.")]
			public bool Latin { get; set; }
			#endregion

			#region Numbers
			/// <summary>
			/// Gets or sets a boolean flag that indicates whether the generated string may contain the numeric characters.
			/// </summary>
			/// <value>
			///   True, if the string may contain numbers. Otherwise False.
			/// </value>
			[DisplayName("Number Chracters")]
			[Description("If set to 'True' the generated strings may contain numerical characters.")]
			public bool Numbers { get; set; }
			#endregion

			#region Underlines
			/// <summary>
			/// Gets or sets a boolean flag that indicates whether the generated string may contain the underline characters.
			/// </summary>
			/// <value>
			///   True, if the string may contain underline character ('_'). Otherwise False.
			/// </value>
			[DisplayName("Underline Characters")]
			[Description("If set to 'True' the generated strings may contain '_' chracters.")]
			public bool Underlines { get; set; }
			#endregion

			#region SpecialChars
			/// <summary>
			/// Gets or sets a boolean flag that indicates whether the generated string may contain special characters (e.g. '$%&/?*#').
			/// </summary>
			/// <value>
			///   True, if the string may contain the special characters. Otherwise False.
			/// </value>
			[DisplayName("Special Characters.")]
			[Description("If set to 'True' the generated strings may contain special characters e.g. '$%&/?*#'.")]
			public bool SpecialChars { get; set; }
			#endregion

			#region GreekLetters
			/// <summary>
			/// Gets or sets a boolean flag that indicates whether the generated string may contain characters of the greek alphabet.
			/// </summary>
			/// <value>
			///   True, if the string may contain greek letters. Otherwise False.
			/// </value>
			[DisplayName("Greek Characters")]
			[Description("If set to 'True' the generated strings may contain greek characters.")]
			public bool GreekLetters { get; set; }
			#endregion

			#region ChineseLetters
			/// <summary>
			/// Gets or sets a boolean flag that indicates whether the generated string may contain chinese characters.
			/// </summary>
			/// <value>
			///   True, if the string may contain chinese characters. Otherwise False.
			/// </value>
			[DisplayName("Chinese Characters")]
			[Description("If set to 'True' the generated strings may contain chinese chracters.")]
			public bool ChineseLetters { get; set; }
			#endregion

			#region CyrillicLetters
			/// <summary>
			/// Gets or sets a boolean flag that indicates whether the generated string may cyrillic characters.
			/// </summary>
			/// <value>
			///   True, if the string may contain cyrillic characters. Otherwise False.
			/// </value>
			[DisplayName("Cyrillic Characters")]
			[Description("If set to 'True' the generated strings may contain cyrillic characters.")]
			public bool CyrillicLetters { get; set; }
			#endregion

			#region ArabicLetters
			/// <summary>
			/// Gets or sets a boolean flag that indicates whether the generated string may contain arabic caracters.
			/// </summary>
			/// <value>
			///   True, if the string may contain arabic letters. Otherwise False.
			/// </value>
			[DisplayName("Arabic Characters")]
			[Description("If set to 'True' the generated strings may contain arabic characters.")]
			public bool ArabicLetters { get; set; }
			#endregion

			#region Additional
			/// <summary>
			/// Gets or sets the additional characters used for the string generation.
			/// </summary>
			/// <value>
			///   The additional characters used for string generation.
			/// </value>
			[DisplayName("Additional Characters")]
			[Description("Additional characters that shall be used during the generation process. The following chars are not allowed: []{}$.-?+*")]
			public string Additional
			{
				get { return this.additional; }
				set 
				{
					// The check runs on the untrimmed value, and the stored text is trimmed, so
					// leading and trailing spaces never become generator characters.
					if(value.IndexOfAny(new char[]{'[', ']','{','}','$', '.', '-', '?', '+', '*' }) >= 0) throw new ArgumentException(@"Disallowed characters are used.");

					this.additional = value.Trim();
				}
			}
			#endregion
		
			#region IDataGeneratorOptions Members

			public Dictionary<string, string> ToDictionary()
			{
				Dictionary<string, string> dict = new Dictionary<string, string>();

				dict[KeyMinLength] = this.MinLength.ToString();
				dict[KeyMaxLength] = this.MaxLength.ToString();
				// Booleans are stored as "True"/"False".
				dict[KeyLatin] = this.Latin.ToString();
				dict[KeyNumbers] = this.Numbers.ToString();
				dict[KeyUnderlines] = this.Underlines.ToString();
				dict[KeySpecial] = this.SpecialChars.ToString();
				dict[KeyGreek] = this.GreekLetters.ToString();
				dict[KeyChinese] = this.ChineseLetters.ToString();
				dict[KeyCyrillic] = this.CyrillicLetters.ToString();
				dict[KeyArabic] = this.ArabicLetters.ToString();
				dict[KeyAdditional] = this.Additional;

				return dict;
			}

			public void LoadFromDictionary(Dictionary<string, string> dict)
			{
				// Fallbacks match the constructor defaults.
				int loadedMinLength = LoadValue(dict, KeyMinLength, 0);
				int loadedMaxLength = LoadValue(dict, KeyMaxLength, 20);

				// set the lengths in an order that keeps MinLength <= MaxLength at every step
				if(loadedMinLength > this.MaxLength)
				{
					this.MaxLength = loadedMaxLength;
					this.MinLength = loadedMinLength;
				}
				else
				{
					this.MinLength = loadedMinLength;
					this.MaxLength = loadedMaxLength;
				}
				this.Latin = LoadValue(dict, KeyLatin, true);
				this.Numbers = LoadValue(dict, KeyNumbers, false);
				this.Underlines = LoadValue(dict, KeyUnderlines, true);
				this.SpecialChars = LoadValue(dict, KeySpecial, true);
				this.GreekLetters = LoadValue(dict, KeyGreek, false);
				this.ChineseLetters = LoadValue(dict, KeyChinese, false);
				this.CyrillicLetters = LoadValue(dict, KeyCyrillic, false);
				this.ArabicLetters = LoadValue(dict, KeyArabic, false);
				// A missing key gives an empty string, which adds no character set.
				this.Additional = LoadValue(dict, KeyAdditional, "");
			}
			#endregion
		}
	}
}
