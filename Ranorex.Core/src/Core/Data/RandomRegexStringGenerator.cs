using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;

namespace Ranorex.Core.Data
{
	/// <summary>
	/// Parses its RegularExpression option on every Generate call and yields count strings from the
	/// resulting term tree.
	/// </summary>
	internal class RandomRegexStringGenerator : IDataGenerator
	{
		/// <summary>
		/// The name of the generator that can be passed to the RandomDataGeneratorHelper to generate an instance of this generator.
		/// </summary>
		internal const string GeneratorName = "Regular Expression";

		private readonly IRandomProvider rand;
		private readonly RegexRandomOptions options = new RegexRandomOptions();
				
		/// <summary>
		/// Creates a new instance of the RandRegexStringGenerator.
		/// </summary>
		/// <param name="randomProvider">The random provider used to create random values. Must not be null.</param>
		public RandomRegexStringGenerator(IRandomProvider randomProvider)
		{
			if (null == randomProvider) throw new ArgumentNullException("randomProvider");
			this.rand = randomProvider;
		}

		#region IDataGenerator Members
		
		public string Name
		{
			get { return GeneratorName; }
		}

		public string Description
		{
			get { return "Generates random string that are based on a subset of the basic Posix regular expression set. See user documentation for more information."; }
		}

		public IDataGeneratorOptions Options
		{
			get { return this.options; }
		}
		#endregion

		internal RegexRandomOptions RegexGeneratorOptions
		{
			get { return this.options; }
		}


		/// <summary>
		/// Generates count object of string type and returns them. The passed regular expression will be used to determine the 
		/// string generation.
		/// </summary>
		/// <param name="count">The number of strings that shall be generated. Must don't be negative.</param>
		/// <returns>An object array of size count containing string values as described in the supplied regular expression.</returns>
		public object[] Generate(int count)
		{
			/*
			 * Implementation based on
			 * Basics of regular expression as described in 'Mastering Regular Expressions 2nd Edition' by Jeffrey E.F. Friedl (ISBN 059600289X)
			 * Subject to chapter 3.1 - 3.2, 4.1 and partly 6.1
			 */

			// generate result array
			object[] resultArray = new string[count];

			// parse the regular expression and build randexp from it
			byte[] regExBytes = Encoding.UTF8.GetBytes(options.RegularExpression);
			// The UTF-8 preamble is prepended so that Scanner.Init sees a byte order mark and
			// switches to UTF-8 decoding. Without it, non-ASCII pattern characters such as those
			// in the default pattern would be read byte by byte.
			byte[] preambleBytes = Encoding.UTF8.GetPreamble();
			List<byte> bytes = new List<byte>();
			bytes.AddRange(preambleBytes);
			bytes.AddRange(regExBytes);

			RandRegex regEx = null;
			using(MemoryStream stream = new MemoryStream(bytes.ToArray()))
			{
				Parser parser = new Parser(new Scanner(stream));

				parser.Parse();

				// The parser collects errors instead of throwing, so any collected error aborts
				// the call before strings are generated.
				if(parser.errors.count > 0) throw new System.ArgumentException(String.Format("The given regular expression '{0}' is invalid: {1}.", options.RegularExpression, parser.errors.errMsg));

				regEx = parser.RandRegex;
			}

			// now actually generate the strings
			for(int i = 0; i < count; ++i)
			{
				// All strings share one parsed tree; only the random draws differ.
				resultArray[i] = regEx.Next(rand);
			}
			return resultArray;
		}

		/// <summary>
		/// Holds the pattern. The setter trims it and rejects null or whitespace-only input, so the
		/// stored value is never empty.
		/// </summary>
		public class RegexRandomOptions : GeneratorOptionsBase, IDataGeneratorOptions
		{
			private const string RegularExpressionKey = "RegEx";
			private const string DefaultRegex = "[a-zA-Z0-9üöäÜÖÄß]{10}";

			private string regularExpression;

			public RegexRandomOptions()
			{
				this.RegularExpression = DefaultRegex;
			}

			#region RegularExpression
			/// <summary>
			/// Gets or sets the regular expression.
			/// </summary>
			/// <value>
			/// The regular expression.
			/// </value>
			[DisplayName("Regular Expression")]
			[Description("The regular epxression that defines the pattern for the generated strings.")]
			public string RegularExpression
			{
				get { return this.regularExpression; }
				set 
				{
					if(null == value || value.Trim().Length <= 0) throw new ArgumentException("Empty regular expression is not allowed.");

					this.regularExpression = value.Trim();
				}
			}
			#endregion

			#region IDataGeneratorOptions Members

			public Dictionary<string, string> ToDictionary()
			{
				Dictionary<string, string> dict = new Dictionary<string, string>();

				dict[RegularExpressionKey] = this.RegularExpression;

				return dict;
			}

			public void LoadFromDictionary(Dictionary<string, string> dict)
			{
				// A missing key falls back to the default pattern; a present but blank value
				// throws from the setter.
				this.RegularExpression = LoadValue(dict, RegularExpressionKey, DefaultRegex);
			}
			#endregion
		}

	}
}
