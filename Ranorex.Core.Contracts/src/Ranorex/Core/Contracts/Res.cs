/*
 * Holds either a success value of type T or an error of type O, and IsOk selects which one
 * applies. FromOk and FromErr fill one side and leave the other at its default. Ok and Err expose
 * each side as an Opt, and Unwrap returns the success value or throws with the error text.
 */
using System;
using System.Runtime.Serialization;

namespace Ranorex.Core.Contracts
{
	[Serializable]
	public class Res<T,O> : ISerializable
	{
		private readonly T _okValue;
		private readonly O _errorValue;

		public Res() { }
		/// <summary>
		/// Reads through the Get extension, so values stored as JSON tokens come back as plain
		/// objects.
		/// </summary>
		protected Res(SerializationInfo info, StreamingContext context)
		{
			_okValue = info.Get<T>("Ok");
			_errorValue = info.Get<O>("Err");
			IsOk = info.Get<bool>("IsOk");
		}

		[Newtonsoft.Json.JsonConstructor]
		private Res(T ok, O err, bool isOK)
		{
			_okValue = ok;
			_errorValue = err;
			IsOk = isOK;
		}

		public static Res<T, O> FromOk(T value)
		{
			return new Res<T, O>(value, default(O), true);
		}
		public static Res<T, O> FromErr(O errorValue)
		{
			return new Res<T, O>(default(T), errorValue, false);
		}

		public bool IsOk { get; set; }
		[IgnoreDataMember]
		public bool IsErr { get { return !IsOk; } }

		public Opt<T> Ok
		{
			get
			{
				if (!IsOk) return Opt<T>.None;
				else return new Opt<T>(_okValue, hasValue: true);
			}
		}

		public Opt<O> Err
		{
			get
			{
				if (!IsErr) return Opt<O>.None;
				else return new Opt<O>(_errorValue, hasValue: true);
			}
		}

		public T Unwrap()
		{
			if (IsOk) return _okValue;
			throw new InvalidOperationException("Unwraping result failed! Details: " + this._errorValue);
		}

		public override string ToString()
		{
			if (IsOk)
				return string.Format("Ok({0})", _okValue);
			else
				return string.Format("Error({0})", _errorValue);
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Ok", _okValue);
			info.AddValue("Err", _errorValue);
			info.AddValue("IsOk", IsOk);
		}
	}
}
