using System;
using System.Diagnostics;
using Ranorex.Common.Data;
using Ranorex.Core;
using Newtonsoft.Json;

namespace Ranorex.Contracts.Integrations.Studio.Types
{
    /// <summary>
    /// Two-part id: the item guid plus a container, which NewId sets to the parent's item guid. An
    /// id therefore reaches one level up only. Example: parent (Guid.Empty, A) gives child (A, B).
    /// </summary>
    [JsonConverter(typeof(JConverter))]
    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    internal struct SuperId : IComparable<SuperId>, IComparable
    {
        public SuperId(Guid container, Guid item)
        {
            this.container = container;
            Item = item;
        }

        /// <summary>
        /// Gets the item id.
        /// </summary>
        public Guid Item { get; }

        /// <summary>
        /// Creates a new id (stepping up a level in the node hierarchy) from a root id.
        /// </summary>
        /// <param name="id">The case insensitive string to convert to <see cref="Guid"/></param>
        public static SuperId NewRootId(CaseInsensitiveString id) => NewRootId(new Guid(id.ToString()));

        /// <summary>
        /// Creates a new id (stepping up a level in the node hierarchy) from a root id.
        /// </summary>
        /// <param name="local">The id.</param>
        public static SuperId NewRootId(Guid local) => new SuperId(Guid.Empty, local);

        /// <summary>
        /// Creates a new id (stepping away from the root) from a parent id.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="id">The case insensitive string to convert to <see cref="Guid"/></param>
        public static SuperId NewId(SuperId parent, CaseInsensitiveString id) => NewId(parent, new Guid(id.ToString()));

        /// <summary>
        /// Creates a new id (stepping away from the root) from a parent id.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="item">The item id.</param>
        public static SuperId NewId(SuperId parent, Guid item) => new SuperId(parent.Item, item);

        /// <summary>
        /// Both parts are random, so the container names no existing parent.
        /// </summary>
        public static SuperId NewId() => new SuperId(Guid.NewGuid(), Guid.NewGuid());

        /// <summary>
        /// Reads "container/item" as ToString writes it, or a single guid for a root id. Empty
        /// segments are dropped, so "/x" is read as root id x, and segments after the second are
        /// ignored.
        /// </summary>
        public static SuperId Parse(string s)
        {
            var arr = s.Split(new[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
            return arr.Length != 1 ? new SuperId(Guid.Parse(arr[0]), Guid.Parse(arr[1])) : NewRootId(Guid.Parse(arr[0]));
        }

        /// <summary>
        /// Determines whether this instance is a root id.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is root id; otherwise, <c>false</c>.
        /// </returns>
        public bool IsRootId
        {
            // The item must be non-empty, so Empty is not a root id.
            get { return container == Guid.Empty && Item != Guid.Empty; }
        }

        public override string ToString() => container.ToString("D") + "/" + Item.ToString("D");

        /// <summary>
        /// An empty container on either side matches any container, so a root id equals every id
        /// with the same item. This is not transitive: (Guid.Empty, B) equals both (A, B) and (C,
        /// B), which differ from each other.
        /// </summary>
        public static bool operator ==(SuperId x, SuperId y) =>
            x.Item == y.Item && (x.container == Guid.Empty || y.container == Guid.Empty || x.container == y.container);

        public static bool operator !=(SuperId x, SuperId y) => !(x == y);

        public static readonly SuperId Empty = new SuperId(Guid.Empty, Guid.Empty);
        private readonly Guid container;

        /// <summary>
        /// Uses the item only, so ids that are equal through an empty container also hash alike.
        /// </summary>
        public override int GetHashCode() => Item.GetHashCode();

        public override bool Equals(object obj)
        {
            if (obj is SuperId id)
            {
                return this == id;
            }
            return false;
        }

        #region IComparable<Ranorex.Studio.Core.SuperId> Members

        /// <summary>
        /// Orders by item only. Ids with the same item but different containers compare as 0 even
        /// when != holds.
        /// </summary>
        public int CompareTo(SuperId other) => Item.CompareTo(other.Item);

        #endregion IComparable<Ranorex.Studio.Core.SuperId> Members

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // Null sorts before any id.
            if (obj == null)
                return 1;

            if (obj is SuperId id)
            {
                return CompareTo(id);
            }
            else
            {
                throw new ArgumentException(string.Format(Localization.CannotCompareWithSuperId2A, obj.GetType(), nameof(SuperId)));
            }
        }

        #endregion IComparable Members

        /// <summary>
        /// First four hex digits of the item, as used in node ToString output.
        /// </summary>
        public string ShortId => Item.ToString().Substring(0, 4);

        // this is needed for the debugger, the layout containes only 2 items to conform with Item and Container displaying
        // in VS watches, for tuple and other classes with more then two properties the viewer will only show the dotted notation,
        // like <subContainer>.<item>
        private string DebuggerDisplay
        {
            get
            {
                string Short(Guid g) => g.ToString("D").Substring(0, 4);
                string RevShort(Guid g)
                {
                    var str = g.ToString("D");
                    return str.Substring(str.Length - 4);
                }
                // Shows the last four characters of the container and the first four of the item.
                return RevShort(container) + "/" + Short(Item);
            }
        }

        public sealed class JConverter : Newtonsoft.Json.JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(SuperId).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                // Expects a string or null token. A null or empty value is returned as-is, without
                // parsing.
                var value = (string)reader.Value;
                if (string.IsNullOrEmpty(value))
                {
                    return reader.Value;
                }

                return Parse(value);
            }

            public override void WriteJson(JsonWriter writer, object value,
                JsonSerializer serializer)
            {
                // Any value that is not a SuperId writes nothing.
                if (value is SuperId id)
                {
                    writer.WriteValue((id.ToString() ?? ""));
                }
            }
        }
    }
}
