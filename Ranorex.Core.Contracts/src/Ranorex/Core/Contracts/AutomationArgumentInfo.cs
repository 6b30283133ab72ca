/*
 * Describes one automation argument by name, type label and value, and carries it through .NET
 * binary serialization. The name and type are stored as strings, while the value is turned into a
 * byte array by MemoryUtil and rebuilt from it on the way back. Equality and hashing look only at
 * name and type.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Ranorex.Core.Contracts
{
	[Serializable]
	public struct AutomationArgumentInfo : ISerializable
	{
        public AutomationArgumentInfo(string name, string type, object value)
        {
            Name = name ?? throw new System.ArgumentNullException(nameof(name));
            Type = type ?? throw new System.ArgumentNullException(nameof(type));
            Value = value;
        }

        /// <summary>
        /// Rebuilds the argument from the entries written by GetObjectData; if the value bytes are
        /// absent or fail to deserialize, Value ends up null.
        /// </summary>
        public AutomationArgumentInfo(SerializationInfo info, StreamingContext unused)
        {
            Name = info.Get<string>(nameof(Name));
            Type = info.Get<string>(nameof(Type));
            var valueBytes = info.Get<byte[]>(nameof(Value));
            Value = MemoryUtil.Deserialize(valueBytes);
        }

        public string Name { get; }
		public string Type { get; }
		public object Value { get; }

        public static AutomationArgumentInfo From(object arg)
        {
            // Name stays empty and Type is the runtime type's short name, e.g. 5 gives Type
            // "Int32"; a null argument gets an empty Type.
            return new AutomationArgumentInfo(string.Empty, arg?.GetType().Name ?? string.Empty, arg);
        }

        public static AutomationArgumentInfo[] From(object[] args)
        {
            return args.Select(a => From(a)).ToArray();
        }

        public override bool Equals(object obj)
        {
            return obj is AutomationArgumentInfo other &&
                other.Name.Equals(Name) &&
                other.Type.Equals(Type);
        }

        public override int GetHashCode()
        {
            return HashHelper.HashCode(Name, Type);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(Name), Name);
            info.AddValue(nameof(Type), Type);
            var valueBytes = MemoryUtil.Serialize(Value);
            info.AddValue(nameof(Value), valueBytes);
        }

        internal static AutomationArgumentInfo Empty { get; } = new AutomationArgumentInfo(string.Empty, string.Empty, null);
        internal static AutomationArgumentInfo Ok { get; } = new AutomationArgumentInfo("Ok", "void", null);
	}
}
