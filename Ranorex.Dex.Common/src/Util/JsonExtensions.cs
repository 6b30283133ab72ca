using Newtonsoft.Json;

namespace Ranorex.Dex.Common.Util
{
	public static class JsonExtensions
	{
		/// <summary>
		/// A deep copy made by a round trip through JSON.
		/// </summary>
		public static T CloneJson<T>(this T source)
		{
			return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
		}
	}
}
