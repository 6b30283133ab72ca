/*
 * Converts objects to and from byte arrays with BinaryFormatter, reading through an
 * AutomationValueBinder. Both directions map null input and SerializationException to null rather
 * than throwing. Also checks whether a handle is positive.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Ranorex.Core.Contracts
{
	internal static class MemoryUtil
	{
		internal static object Deserialize(byte[] data)
		{
			if (data == null)
				return null;

			object result = null;

			using (var ms = new MemoryStream(data))
			{
				var formatter = new BinaryFormatter { Binder = new AutomationValueBinder() };
				try
				{
                    result = formatter.Deserialize(ms);
				}
				catch (SerializationException)
				{
				}
			}

			return result;
		}

		internal static bool IsHandleValid(IntPtr handle)
		{
			// Only positive handle values count as valid; zero and negative ones do not.
			return handle.ToInt64() > 0;
		}

		internal static byte[] Serialize(object data)
		{
			if (data == null)
				return null;

			using (var ms = new MemoryStream())
			{
                var formatter = new BinaryFormatter();

                try
				{
                    formatter.Serialize(ms, data);
                }
				catch (SerializationException)
				{
					return null;
				}
				return ms.ToArray();
			}
		}
	}
}
