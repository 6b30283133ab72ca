using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ranorex.Core.Utils.Domain
{
	/// <summary>
	/// Convenience class to create a command line argument list.
	/// </summary>
	internal class ArgumentList
	{
		private readonly List<string> args = new List<string>();


		/// <summary>
		/// Initializes a new instance of the ArgumentList class.
		/// </summary>
		public ArgumentList()
		{
		}

		/// <summary>
		/// Initializes a new instance of the ArgumentList class.
		/// </summary>
		public ArgumentList(string s)
		{
			s.Split(' ').Select(p => p.Trim()).Where(t => t != string.Empty).ToList().ForEach(arg => args.Add(arg));
		}


		/// <summary>
		/// Gets whether the ArgumentList is empty, i.e. no arguments have been added.
		/// </summary>
		public bool IsEmpty { get { return args.Count == 0; } }


		/// <summary>
		/// Transforms the ArgumentList to a List.
		/// </summary>
		public List<string> ToList()
		{
			return args;
		}

		/// <summary>
		/// Adds the given command line argument to the end of this ArgumentList.
		/// </summary>
		public void Add(string arg)
		{
			Insert(args.Count, arg);
		}
		
		/// <summary>
		/// Adds the given command line arguments to the end of this ArgumentList.
		/// </summary>
		public void AddRange(string args)
		{
			foreach (var arg in args.Trim().Split(' ').Where(arg => !String.IsNullOrEmpty(arg))) this.args.Add(arg);
		}

		/// <summary>
		/// Adds the given command line argument to the head (start) of this ArgumentList.
		/// </summary>
		public void AddHead(string arg)
		{
			Insert(0, arg);
		}

		/// <summary>
		/// Adds the given command line arguments to the head (start) of this ArgumentList.
		/// </summary>
		public void AddRangeHead(string args)
		{
			var split = args.Trim().Split(' ').ToList();
			split.Reverse();
			foreach (var arg in split.Where(arg => !String.IsNullOrEmpty(arg))) Insert(0, arg);
		}

		/// <summary>
		/// Adds the given command line argument to argument escaped with quotation marks to the end of this ArgumentList.
		/// </summary>
		public void AddEscaped(string arg)
		{
			var finalArg = arg.Trim();
			if (!String.IsNullOrEmpty(finalArg)) args.Add(String.Format("\"{0}\"", finalArg));
		}

		/// <summary>
		/// Adds the given command line argument without quotation marks to the end of this ArgumentList.
		/// </summary>
		public void AddUnescaped(string arg)
		{
			var finalArg = arg.Trim();
			if (!String.IsNullOrEmpty(finalArg)) args.Add(finalArg);
		}

		/// <summary>
		/// Returns a string representation of the ArgumentList.
		/// </summary>
		public override string ToString()
		{
			var builder = new StringBuilder();
			for (var i = 0; i < args.Count; i++)
			{
				builder.Append(args[i]);
				if (i < args.Count - 1) builder.Append(" ");
			}
			return builder.ToString();
		}

		/// <summary>
		/// Evaluates whether the ArgumentList contains a given argument.
		/// </summary>
		/// <param name="arg">The argument to be looked for.</param>
		/// <returns>Returns true if the argument was found, and false if not.</returns>
		public bool Contains(string arg)
		{
			return args.Contains(arg);
		}

		/// <summary>
		/// Evaluates whether the ArgumentList has an argument following a given argument.
		/// </summary>
		/// <param name="arg">The argument to be looked for.</param>
		/// <returns>Returns true if the argument contains the predecessor argument followed by any argument, and returns false if the ArgumentList didn't contain the predecessor argument or the predecessor argument didn't have a successive argument.</returns>
		public bool HasNext(string arg)
		{
			return GetNext(arg) != null;
		}

		/// <summary>
		/// Fetches an argument following directly after a given argument in the list. If there is no argument directly after the given one, or the ArgumentList doesn't contain the given argument, the function returns null. 
		/// </summary>
		/// <param name="arg">The argument to be looked for the following argument from.</param>
		/// <returns>Returns the first argument to directly follow a given argument.</returns>
		public string GetNext(string arg)
		{
			var index = args.IndexOf(arg);
			if (index == -1 || args.Count <= index + 1) return null;
			return args[index + 1];
		}

		private void Insert(int index, string arg)
		{
			var finalArg = arg.Trim();
			if (!String.IsNullOrEmpty(finalArg)) args.Insert(index, finalArg);
		}
	}
}
