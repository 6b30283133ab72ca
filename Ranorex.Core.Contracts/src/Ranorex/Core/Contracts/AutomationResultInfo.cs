/*
 * Wraps a result value with its type's full name and, like AutomationArgumentInfo, serializes the
 * value as a byte array through MemoryUtil. The type parameter T matters only to AsType and to
 * which instances Equals accepts.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Ranorex.Core.Contracts
{
	[Serializable]
	public struct AutomationResultInfo<T> : ISerializable
	{
		public AutomationResultInfo(object value)
		{
			// Type.ToString gives the full name, e.g. "System.Int32"; a null value leaves Type
			// null.
			Type = value?.GetType()?.ToString();
			Value = value;
		}
        
        public AutomationResultInfo(SerializationInfo info, StreamingContext unused)
        {
            Type = info.Get<string>(nameof(Type));
            var valueBytes = info.Get<byte[]>(nameof(Value));
            Value = MemoryUtil.Deserialize(valueBytes);
        }

		public string Type { get; }
		public object Value { get; }

		internal static AutomationResultInfo<Unit> Empty => new AutomationResultInfo<Unit>(Unit.Value);
        
        public override bool Equals(object obj)
        {
            return obj is AutomationResultInfo<T> other &&
                other.Type.Equals(Type) &&
                other.Value.Equals(Value);
        }

        public override int GetHashCode()
        {
            return HashHelper.HashCode(Type, Value);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(Type), Type);
            var valueBytes = MemoryUtil.Serialize(Value);
            info.AddValue(nameof(Value), valueBytes);
        }

        /// <summary>
        /// Any failing cast, such as a value of another type or null for a non-nullable value type
        /// T, returns default(T) instead of throwing.
        /// </summary>
        public T AsType()
        {
            try
            {
                return (T)Value;
            } catch
            {
                return default;
            }
        }
	}
}
