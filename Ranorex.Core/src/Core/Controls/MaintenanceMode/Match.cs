/*
 * Plain data holder for a match: the name and type are fixed at construction, while the value can
 * be replaced later.
 */
namespace Ranorex.Core.Controls.MaintenanceMode
{
	internal sealed class Match : IMatch
	{
		public Match(string name, object value, MatchType type)
		{
			this.Name = name;
			this.Value = value;
			this.Type = type;
		}

		public string Name
		{
			get;
		}

		public object Value
		{
			get;
			set;
		}

		public MatchType Type
		{
			get;
		}
	}
}
