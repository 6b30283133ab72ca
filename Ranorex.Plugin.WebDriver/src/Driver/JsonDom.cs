/*
 * Turns a flat JSON DOM snapshot into a DomElementData tree. Each diff entry becomes one element
 * with a scaling strategy built from global. The first entry becomes the root and also receives
 * every global value. Entries are then linked to their parents by matching pid to rxid:
 * BuildChildrenMap runs over the whole converted list before BuildupTree walks down from the root.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System;
using NLog;

namespace Ranorex.Plugin.Driver
{
	internal sealed class JsonDom
	{
		private const string Rxid = "rxid";
		private const string Pid = "pid";

		public Dictionary<string, object> global { get; set; } = new Dictionary<string, object>();
		public List<Dictionary<string, object>> diff { get; set; } = new List<Dictionary<string, object>>();

		public DomElementData ToDomElementData()
		{
			var unmerged = diff.Select(g => ToDomElementData(g, global)).ToList();
			// No diff entries gives an empty DomElementData; otherwise the first entry becomes the
			// root, so it must come first in diff.
			if (unmerged.Count <= 0)
				return new DomElementData();
			var merged = unmerged[0];
			foreach (var item in global)
				merged.RanorexProperties.Add(item.Key, item.Value);
			var childrenMap = BuildChildrenMap(unmerged);
			BuildupTree(merged, childrenMap);
			return merged;
		}

		private static DomElementData ToDomElementData(Dictionary<string, object> generic, IDictionary<string, object> global)
		{
			var result = new DomElementData(DomElementScalingStrategy.Create(global))
			{
				RanorexProperties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
				{
					{ Rxid, generic[Rxid] },
					{ Pid, generic[Pid] }
				}
			};
			if (generic.ContainsKey("attr"))
			{
				if (generic["attr"] is JArray attr)
				{
					// attr holds flat name/value pairs, e.g. ["checked","true","id","x"] gives
					// checked=True and id=x.
					for (var i = 0; i < attr.Count; i += 2)
					{
						switch ((string)attr[i + 1])
						{
							case "true":
								result.Attributes.Add((string)attr[i], "True");
								break;
							case "false":
								result.Attributes.Add((string)attr[i], "False");
								break;
							default:
								result.Attributes.Add((string)attr[i], (string)attr[i + 1]);
								break;
						}
					}
				}
			}
			result.Attributes.Add("data-rxid", generic[Rxid]);
			foreach (var item in generic)
			{
				if (item.Key == Rxid || item.Key == Pid || item.Key == "attr")
					continue;
				result.Properties[item.Key] = generic[item.Key];
			}
			return result;
		}

		private static IDictionary<object, IList<DomElementData>> BuildChildrenMap(IEnumerable<DomElementData> all)
		{
			var result = new Dictionary<object, IList<DomElementData>>();
			foreach (var item in all)
			{
				// A child is attached only if its parent's rxid was mapped earlier in the list, so
				// parents must come before children; e.g. rxid 2 with pid 1 joins list 1 only when
				// rxid 1 came first. A repeated rxid resets its list to empty.
				result[item.RanorexProperties[Rxid]] = new List<DomElementData>();
				var pid = item.RanorexProperties[Pid];
				if (result.TryGetValue(pid, out var unique))
					unique.Add(item);
			}
			return result;
		}

		private static void BuildupTree(DomElementData current, IDictionary<object, IList<DomElementData>> childrenMap)
		{
			current.Children.AddRange(childrenMap[current.RanorexProperties[Rxid]]);
			foreach (var item in current.Children)
				BuildupTree(item, childrenMap);
		}
	}
}
