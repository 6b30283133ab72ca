using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Text;

namespace Ranorex.Core.Remoting
{
	/// <summary>
	/// Contains and entry in the input parameter contract of a rpc function.
	/// Does not declare the type.
	/// </summary>
	public abstract class ParamsContractEntry
	{
		/// <summary>
		/// The name of the argument.
		/// </summary>
		public string ArgumentName { get; set; } = "";

		/// <summary>
		/// Returns the type of the argument.
		/// </summary>
		public abstract Type ArgumentType { get; }

		/// <summary>
		/// Specifies whether this argument is required to be non-<c>null</c>.
		/// </summary>
		/// <value><c>true</c> if the argument is required; otherwise, <c>false</c>.</value>
		public bool Required { get; set; }
		/// <summary>
		/// Specifies the default value for this argument.
		/// </summary>
		public object DefaultValue { get; set; }

		/// <inheritdoc/>
		public override string ToString()
		{
			string lOpen = Required ? "<" : "[";
			string lClose = Required ? ">" : "]";
			return string.Format("{0}{1}:{2}{3}", lOpen, ArgumentName, ArgumentType.Name, lClose);
		}
	}

	/// <summary>
	/// Contains an entry in the input parameter contract of an rpc function.
	/// </summary>
	/// <typeparam name="T">The type of the argument.</typeparam>
	public class ParamsContractEntry<T> : ParamsContractEntry
	{
		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		public ParamsContractEntry()
		{
			this.typedDefault = default(T);
			this.DefaultValue = default(T);
		}
		/// <summary>
		/// Gets a list of valid values.
		/// </summary>
		/// <returns></returns>
		public List<T> ValidValues { get { return validValueList; } set { validValueList = value; } }

		/// <inheritdoc/>
		public override Type ArgumentType { get { return typeof(T); } }

		/// <summary>
		/// Gets or sets the default value.
		/// </summary>
		/// <returns></returns>
		public T TypedDefaultValue { get { return typedDefault; } set { this.DefaultValue = value; this.typedDefault = value; } }
		/// <summary>
		/// The typed default value.
		/// </summary>
		protected T typedDefault;
		/// <summary>
		/// List of valid values for this parameter.
		/// </summary>
		protected List<T> validValueList = new List<T>();
	}

	/// <summary>
	/// Conatiner for building a params contract for a (R)pc function.
	/// </summary>
	/// <remarks>
	/// New parameters need to be in the input order.
	/// </remarks>
	/// <example> 
	/// <code language="cs">
	/// ParamsContract&lt;UInt32,UInt32&gt; c = 
	///		new ParamsContract&lt;UInt32, UInt32&gt;(
	///			new ParamsContractEntry&lt;UInt32&gt;(){ ArgumentName="Conn. ID",Required = false, DefaultValue=0 },
	///			new ParamsContractEntry&lt;UInt32&gt;(){ ArgumentName="MsgID", Required = true }
	///		);
	/// conn.AddFunction(0, (uint a, uint b) => { Console.WriteLine("a={0}; b={1};", a, b); }, c);
	/// </code>
	/// </example>
	public class ParamsContract
	{
		/// <summary>
		/// Validates wether a given list of parameters matches this object.
		/// </summary>
		/// <param name="parameters">The parameters to match against this object.</param>
		/// <exception cref="ArgumentException"></exception>
		/// <exception cref="Exception"></exception>
		public virtual void Validate(params object[] parameters) {
			var count = RequiredParamsCount();
			if (count > 0) {
				if (parameters == null || parameters.Length < count) {
					throw new ArgumentException(
						string.Format(CoreResources.ErrorParamsNotEnough2A, count, parameters == null ? "null" : parameters.Length.ToString())
						);
				}
			}
			if (!AllowAdditionalParameters && parameters.Length > contractEntries.Count)
			{
				throw new Exception($"Too many arguments [#={parameters.Length}] provided, maximum number of arguments is [#={contractEntries.Count}].");	
			}
			for (int i = 0; i < parameters.Length && i < contractEntries.Count; i++)
			{
				if (contractEntries[i].Required || parameters[i] != null ) {
					if (contractEntries[i].Required && parameters[i] == null) {
						throw new ArgumentException(
							string.Format(CoreResources.ErrorParameterRequired2A, i, contractEntries[i])
							);
					}
					if (!contractEntries[i].ArgumentType.IsInstanceOfType(parameters[i])) {
						throw new ArgumentException(
							string.Format(
								CoreResources.ErrorParameterHasInvlidType3A, i, 
								contractEntries[i], parameters[i].GetType()
								)
							);
					}
				}
			}
		}

		/// <inheritdoc/>
		public override string ToString() {
			var result = new StringBuilder( "ParameterContract:" + Environment.NewLine );
			for (int i = 0; i < contractEntries.Count; i++)
			{
				result.AppendLine(string.Format("Parameter{0}: {1}", i, contractEntries[i]));
			}
			return result.ToString();
		}
		/// <summary>
		/// The entries which make up the params contract.
		/// </summary>
		protected readonly List<ParamsContractEntry> contractEntries = new List<ParamsContractEntry>();

		/// <summary>
		/// Returns the numbers of required parameters.
		/// </summary>
		/// <returns></returns>
		protected int RequiredParamsCount() {
			if(contractEntries == null || contractEntries.Count <= 0) { return 0; }
			int count = 0;
			foreach (var param in contractEntries)
				count += param.Required ? 1 : 0;
			return count;
		}

		/// <summary>
		/// Consistency checks the params contract.
		/// </summary>
		protected void SelfValidate()
		{
			bool hasOptionalParameters = false;
			for (int i = 0; i < contractEntries.Count; i++)
			{
				if (contractEntries[i].Required == false)
					hasOptionalParameters = true;
				else if (hasOptionalParameters && contractEntries[i].Required == true)
				{
					throw new ArgumentException(string.Format(
						CoreResources.ErrorParamsContractRequired1A, contractEntries[i]));
				}
			}
		}

		/// <summary>
		/// Specifies whether additional than the parameters described by the contract are allowed to be passed.
		/// </summary>
		/// <value><c>true</c> if additional parameters are allowed; otherwise, <c>false</c>.</value>
		public bool AllowAdditionalParameters { get; set; }
	}
	/// <summary>
	/// Params list contract with one valid parameter.
	/// </summary>
	/// <typeparam name="T0">The type of the first parameter.</typeparam>
	public class ParamsContract<T0> : ParamsContract 
	{
		/// <summary>
		/// Create a new instance of the class with the specified parameter structure.
		/// </summary>
		/// <param name="arg0"></param>
		public ParamsContract( ParamsContractEntry<T0> arg0 ) 
		{
			this.contractEntries.Add(arg0);
			this.SelfValidate();
		}
		/// <summary>
		/// Create a new instance of the class without validating the parameter structure.
		/// </summary>
		/// <param name="arg0"></param>
		/// <param name="validate"></param>
		protected ParamsContract(ParamsContractEntry<T0> arg0, bool validate)
		{
			this.contractEntries.Add(arg0);
			if (validate)
				this.SelfValidate();
		}

		/// <summary>
		/// Convience function.
		/// </summary>
		/// <param name="arguments"></param>
		/// <returns></returns>
		public T0 Arg0(params object[] arguments)
		{
			try { return (T0)arguments[0]; }
			catch (IndexOutOfRangeException)
			{
				if (!contractEntries[0].Required)
				{
					return (T0)contractEntries[0].DefaultValue;
				}
				else throw;
			}
		}
	}
	/// <summary>
	/// Params list contract with two valid parameters.
	/// </summary>
	/// <typeparam name="T0">The type of the first parameter.</typeparam>
	/// <typeparam name="T1">The type of the second parameter.</typeparam>
	public class ParamsContract<T0, T1> : ParamsContract<T0> 
	{
		/// <summary>
		/// Create a new instance of the class with the specified parameter structure.
		/// </summary>
		/// <param name="arg0"></param>
		/// <param name="arg1"></param>
		public ParamsContract(ParamsContractEntry<T0> arg0, ParamsContractEntry<T1> arg1)
			: base(arg0, false)
		{
			this.contractEntries.Add(arg1);
			this.SelfValidate();
		}
		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		/// <param name="arg0"></param>
		/// <param name="arg1"></param>
		/// <param name="validate">Specifies whether the parameter contract should be validated for consitency.</param>
		protected ParamsContract(ParamsContractEntry<T0> arg0, ParamsContractEntry<T1> arg1, bool validate)
			: base(arg0, false)
		{
			this.contractEntries.Add(arg1);
			if (validate)
				this.SelfValidate();
		}
		/// <summary>
		/// Convience function.
		/// </summary>
		/// <param name="arguments"></param>
		/// <returns></returns>
		public T1 Arg1(params object[] arguments)
		{
			try { return (T1)arguments[1]; }
			catch (IndexOutOfRangeException)
			{
				if (!contractEntries[1].Required)
				{
					return (T1)contractEntries[1].DefaultValue;
				}
				else throw;
			}
		}
	}
	/// <summary>
	/// Params list contract with three valid parameters.
	/// </summary>
	/// <typeparam name="T0">The type of the first parameter.</typeparam>
	/// <typeparam name="T1">The type of the second parameter.</typeparam>
	/// <typeparam name="T2">The type of the third parameter.</typeparam>
	public class ParamsContract<T0, T1, T2> : ParamsContract<T0, T1> 
	{
		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		/// <param name="arg0"></param>
		/// <param name="arg1"></param>
		/// <param name="arg2"></param>
		public ParamsContract(ParamsContractEntry<T0> arg0, ParamsContractEntry<T1> arg1, ParamsContractEntry<T2> arg2)
			: base(arg0, arg1, false)
		{
			this.contractEntries.Add(arg2);
			this.SelfValidate();
		}

		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		/// <param name="arg0"></param>
		/// <param name="arg1"></param>
		/// <param name="arg2"></param>
		/// <param name="validate">Specifies whether the parameter contract should be validated for consitency.</param>
		protected ParamsContract(ParamsContractEntry<T0> arg0, ParamsContractEntry<T1> arg1, ParamsContractEntry<T2> arg2, bool validate)
			: base(arg0, arg1, false)
		{
			this.contractEntries.Add(arg2);
			if (validate)
				this.SelfValidate();
		}

		/// <summary>
		/// Convience function.
		/// </summary>
		/// <param name="arguments"></param>
		/// <returns></returns>
		public T2 Arg2(params object[] arguments)
		{
			try { return (T2)arguments[2]; }
			catch (IndexOutOfRangeException)
			{
				if (!contractEntries[2].Required)
				{
					return (T2)contractEntries[2].DefaultValue;
				}
				else throw;
			}
		}
	}
	/// <summary>
	/// Params list contract with four valid parameters.
	/// </summary>
	/// <typeparam name="T0">The type of the first parameter.</typeparam>
	/// <typeparam name="T1">The type of the second parameter.</typeparam>
	/// <typeparam name="T2">The type of the third parameter.</typeparam>
	/// <typeparam name="T3">The type of the fourth parameter.</typeparam>
	public class ParamsContract<T0, T1, T2, T3> : ParamsContract<T0, T1, T2>
	{
		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		/// <param name="arg0"></param>
		/// <param name="arg1"></param>
		/// <param name="arg2"></param>
		/// <param name="arg3"></param>
		public ParamsContract(ParamsContractEntry<T0> arg0, ParamsContractEntry<T1> arg1, ParamsContractEntry<T2> arg2, ParamsContractEntry<T3> arg3)
			: base(arg0, arg1, arg2, false)
		{
			this.contractEntries.Add(arg3);
			this.SelfValidate();
		}

		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		/// <param name="arg0"></param>
		/// <param name="arg1"></param>
		/// <param name="arg2"></param>
		/// <param name="arg3"></param>
		/// <param name="validate">Specifies whether the parameter contract should be validated for consitency.</param>
		protected ParamsContract(ParamsContractEntry<T0> arg0, ParamsContractEntry<T1> arg1, ParamsContractEntry<T2> arg2, ParamsContractEntry<T3> arg3, bool validate)
			: base(arg0, arg1, arg2, false)
		{
			this.contractEntries.Add(arg3);
			if (validate)
				this.SelfValidate();
		}

		/// <summary>
		/// Convience function.
		/// </summary>
		/// <param name="arguments"></param>
		/// <returns></returns>
		public T3 Arg3(params object[] arguments)
		{
			try { return (T3)arguments[3]; }
			catch (IndexOutOfRangeException)
			{
				if (!contractEntries[3].Required)
				{
					return (T3)contractEntries[3].DefaultValue;
				}
				else throw;
			}
		}
	}
	/// <summary>
	/// Params list contract with five valid parameters.
	/// </summary>
	/// <typeparam name="T0">The type of the first parameter.</typeparam>
	/// <typeparam name="T1">The type of the second parameter.</typeparam>
	/// <typeparam name="T2">The type of the third parameter.</typeparam>
	/// <typeparam name="T3">The type of the fourth parameter.</typeparam>
	/// <typeparam name="T4">The type of the fifth parameter.</typeparam>
	public class ParamsContract<T0, T1, T2, T3, T4> : ParamsContract<T0, T1, T2, T3>
	{
		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		/// <param name="arg0"></param>
		/// <param name="arg1"></param>
		/// <param name="arg2"></param>
		/// <param name="arg3"></param>
		/// <param name="arg4"></param>
		public ParamsContract(ParamsContractEntry<T0> arg0, ParamsContractEntry<T1> arg1, ParamsContractEntry<T2> arg2, ParamsContractEntry<T3> arg3, ParamsContractEntry<T4> arg4)
			: base(arg0, arg1, arg2, arg3, false)
		{
			this.contractEntries.Add(arg4);
			this.SelfValidate();
		}

		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		/// <param name="arg0"></param>
		/// <param name="arg1"></param>
		/// <param name="arg2"></param>
		/// <param name="arg3"></param>
		/// <param name="arg4"></param>
		/// <param name="validate">Specifies whether the parameter contract should be validated for consitency.</param>
		protected ParamsContract(ParamsContractEntry<T0> arg0, ParamsContractEntry<T1> arg1, ParamsContractEntry<T2> arg2, ParamsContractEntry<T3> arg3, ParamsContractEntry<T4> arg4, bool validate)
			: base(arg0, arg1, arg2, arg3, false)
		{
			this.contractEntries.Add(arg4);
			if (validate)
				this.SelfValidate();
		}

		/// <summary>
		/// Convience function.
		/// </summary>
		/// <param name="arguments"></param>
		/// <returns></returns>
		public T4 Arg4(params object[] arguments)
		{
			try { return (T4)arguments[4]; }
			catch (IndexOutOfRangeException)
			{
				if (!contractEntries[4].Required)
				{
					return (T4)contractEntries[4].DefaultValue;
				}
				else throw;
			}
		}
	}
	/// <summary>
	/// Params list contract with six valid parameters.
	/// </summary>
	/// <typeparam name="T0">The type of the first parameter.</typeparam>
	/// <typeparam name="T1">The type of the second parameter.</typeparam>
	/// <typeparam name="T2">The type of the third parameter.</typeparam>
	/// <typeparam name="T3">The type of the fourth parameter.</typeparam>
	/// <typeparam name="T4">The type of the fifth parameter.</typeparam>
	/// <typeparam name="T5">The type of the sixth parameter.</typeparam>
	public class ParamsContract<T0, T1, T2, T3, T4, T5> : ParamsContract<T0, T1, T2, T3, T4>
	{
		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		/// <param name="arg0"></param>
		/// <param name="arg1"></param>
		/// <param name="arg2"></param>
		/// <param name="arg3"></param>
		/// <param name="arg4"></param>
		/// <param name="arg5"></param>
		public ParamsContract(ParamsContractEntry<T0> arg0, ParamsContractEntry<T1> arg1, ParamsContractEntry<T2> arg2, ParamsContractEntry<T3> arg3, ParamsContractEntry<T4> arg4, ParamsContractEntry<T5> arg5)
			: base(arg0, arg1, arg2, arg3, arg4, false)
		{
			this.contractEntries.Add(arg5);
			this.SelfValidate();
		}

		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		/// <param name="arg0"></param>
		/// <param name="arg1"></param>
		/// <param name="arg2"></param>
		/// <param name="arg3"></param>
		/// <param name="arg4"></param>
		/// <param name="arg5"></param>
		/// <param name="validate">Specifies whether the parameter contract should be validated for consitency.</param>
		protected ParamsContract(ParamsContractEntry<T0> arg0, ParamsContractEntry<T1> arg1, ParamsContractEntry<T2> arg2, ParamsContractEntry<T3> arg3, ParamsContractEntry<T4> arg4, ParamsContractEntry<T5> arg5, bool validate)
			: base(arg0, arg1, arg2, arg3, arg4, false)
		{
			this.contractEntries.Add(arg5);
			if (validate)
				this.SelfValidate();
		}

		/// <summary>
		/// Convience function.
		/// </summary>
		/// <param name="arguments"></param>
		/// <returns></returns>
		public T5 Arg5(params object[] arguments)
		{
			try { return (T5)arguments[5]; }
			catch (IndexOutOfRangeException)
			{
				if (!contractEntries[5].Required)
				{
					return (T5)contractEntries[5].DefaultValue;
				}
				else throw;
			}
		}
	}
	/// <summary>
	/// Params list contract with seven valid parameters.
	/// </summary>
	/// <typeparam name="T0">The type of the first parameter.</typeparam>
	/// <typeparam name="T1">The type of the second parameter.</typeparam>
	/// <typeparam name="T2">The type of the third parameter.</typeparam>
	/// <typeparam name="T3">The type of the fourth parameter.</typeparam>
	/// <typeparam name="T4">The type of the fifth parameter.</typeparam>
	/// <typeparam name="T5">The type of the sixth parameter.</typeparam>
	/// <typeparam name="T6">The type of the seventh parameter.</typeparam>
	public class ParamsContract<T0, T1, T2, T3, T4, T5, T6> : ParamsContract<T0, T1, T2, T3, T4, T5>
	{
		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		/// <param name="arg0"></param>
		/// <param name="arg1"></param>
		/// <param name="arg2"></param>
		/// <param name="arg3"></param>
		/// <param name="arg4"></param>
		/// <param name="arg5"></param>
		/// <param name="arg6"></param>
		public ParamsContract(ParamsContractEntry<T0> arg0, ParamsContractEntry<T1> arg1, ParamsContractEntry<T2> arg2, ParamsContractEntry<T3> arg3, ParamsContractEntry<T4> arg4, ParamsContractEntry<T5> arg5, ParamsContractEntry<T6> arg6)
			: base(arg0, arg1, arg2, arg3, arg4, arg5, false)
		{
			this.contractEntries.Add(arg6);
			this.SelfValidate();
		}
		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		/// <param name="arg0"></param>
		/// <param name="arg1"></param>
		/// <param name="arg2"></param>
		/// <param name="arg3"></param>
		/// <param name="arg4"></param>
		/// <param name="arg5"></param>
		/// <param name="arg6"></param>
		/// <param name="validate">Specifies whether the parameter contract should be validated for consitency.</param>
		protected ParamsContract(ParamsContractEntry<T0> arg0, ParamsContractEntry<T1> arg1, ParamsContractEntry<T2> arg2, ParamsContractEntry<T3> arg3, ParamsContractEntry<T4> arg4, ParamsContractEntry<T5> arg5, ParamsContractEntry<T6> arg6, bool validate)
			: base(arg0, arg1, arg2, arg3, arg4, arg5, false)
		{
			this.contractEntries.Add(arg6);
			if (validate)
				this.SelfValidate();
		}

		/// <summary>
		/// Convience function.
		/// </summary>
		/// <param name="arguments"></param>
		/// <returns></returns>
		public T6 Arg6(params object[] arguments)
		{
			try { return (T6)arguments[6]; }
			catch (IndexOutOfRangeException)
			{
				if (!contractEntries[6].Required)
				{
					return (T6)contractEntries[6].DefaultValue;
				}
				else throw;
			}
		}
	}
}
